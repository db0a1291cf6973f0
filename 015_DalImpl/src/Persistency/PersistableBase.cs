/*
 * Abstract base giving serializable classes a revision number through IVersioned and a public OID
 * field.
 */
#region

using System;

#endregion

namespace LordaLia.WebOffice.Dom.Persistency
{
    /// <summary>
    ///     Базовый тип для сериализуемых версионируемых классов
    /// </summary>
    [Serializable]
    public abstract class PersistableBase : IVersioned
    {
        #region Fields of the 'Revision' prop

        private int _Revision;

        #endregion

        #region 'OID' field and properties

        /// <summary>
        /// Marked NonSerialized, so binary serialization keeps Revision but leaves OID null after
        /// deserialization.
        /// </summary>
        [NonSerialized] public string OID;

        #endregion

        #region 'IVersioned' interface implementation

        public int Revision
        {
            get { return _Revision; }
            set { _Revision = value; }
        }

        #endregion

        #region ctor

        protected PersistableBase()
        {
        }

        #endregion
    }
}
