namespace LordaLia.WebOffice.Dom.Utils
{
    using System;
    /// <summary>
    /// Mark instance fields or properties as Primary Key
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
        /// <summary>
        /// Position of this member within a composite key.
        /// </summary>
        private readonly int _order;

        /// <summary>
        /// Помечает член как первичный ключ
        /// </summary>
        public PrimaryKeyAttribute()
        {
            // -1 marks a key member with no stated position; the int constructor gives an explicit
            // one.
            this._order = -1;
        }

        /// <summary>
        /// Помечает член как первичный ключ с указанием порядка
        /// </summary>
        /// <param name="order">Порядок в составе ключа</param>
        public PrimaryKeyAttribute(int order)
        {
            _order = order;
        }

        /// <summary>
        /// Возвращает порядок
        /// </summary>
        public int Order { get { return _order; } }
    }
}
