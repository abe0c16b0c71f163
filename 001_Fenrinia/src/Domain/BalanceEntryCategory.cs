/*
 * Groups balance entries under a named category and collects the BalanceEntry objects that add
 * themselves to it on construction. Its id depends on the raw DefaultType: ordinary categories
 * keep their stored id, while each of the four built-in default kinds is given a fixed id.
 */
using System;
using System.Collections.Generic;
using P = Fenrinia.Modules.BalanceEntries.Categories;

namespace Domain
{
    public class BalanceEntryCategory : IEntity
    {
        #region Propiedades
        public int BalanceEntryCategoryId { get; private set; }
        public string Name { get; private set; }
        public bool IsDefault { get; private set; }
        public BalanceEntryCategoryTypes Type { get; private set; }
        public P.DefaultTypes DefaultType { get; private set; }

        public List<BalanceEntry> BalanceEntries { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Throws DomainException on a null raw. The list starts empty so BalanceEntry constructors
        /// can add to it.
        /// </summary>
        public BalanceEntryCategory(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            BalanceEntryCategoryId = GetId(raw);
            Name = raw.Name;
            IsDefault = raw.IsDefault;
            Type = raw.Type;
            BalanceEntries = new List<BalanceEntry>();
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        #region Auxiliares
        /// <summary>
        /// Example: DefaultType None with stored id 5 yields 5, while Fees yields 999999 whatever
        /// the stored id is. Any enum value outside the five cases throws DomainException.
        /// </summary>
        private int GetId(P.Raw raw)
        {
            switch (raw.DefaultType)
            {
                case P.DefaultTypes.None:
                    return raw.BalanceEntryCategoryId;
                case P.DefaultTypes.Fees:
                    return 999999;
                case P.DefaultTypes.Charges:
                    return 999998;
                case P.DefaultTypes.Reservations:
                    return 999997;
                case P.DefaultTypes.Commissions:
                    return 999996;
                default:
                    throw new DomainException();
            }
        }

        public override string ToString()
        {
            return string.Format("{0} | {1}", BalanceEntryCategoryId, Name);
        }

        public int EntityId
        {
            get
            {
                return BalanceEntryCategoryId;
            }
        }
        #endregion
    }
}
