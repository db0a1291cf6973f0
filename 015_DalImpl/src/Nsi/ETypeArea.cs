namespace LordaLia.WebOffice.Dom.Nsi {
	/// <summary>
	/// Виды типов справочников: станции, дороги, комплекты, ТЭП(Д), Направления
	/// </summary>
	public enum ETypeArea {
		/// <summary>
		/// Станции
		/// </summary>
		Station = 0,
		/// <summary>
		/// Дороги
		/// </summary>
		Railway = 1,
		/// <summary>
		/// Автодороги
		/// </summary>
		Road = 2,
		/// <summary>
		/// Комплекты перечислимых значений справочников
		/// </summary>
		EnumerationStations = 3,
		/// <summary>
		/// ТЭП(Д)
		/// </summary>
		TehPd = 4,
		/// <summary>
		/// Справочник Направления
		/// </summary>
		Direction = 5
	}
}
