namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// инфа про документ снятия с ТУ
    /// </summary>
    [DataContract]
    [Serializable]
    public class UncreditationInfo
    {
    }
}
