namespace LordaLia.MonthPlan
{
	/// <summary>
	/// What the user may do in the month plan of a month (MonthPlanLogin of the WebOffice hub).
	/// </summary>
	public class Permissions
	{
	}
}
