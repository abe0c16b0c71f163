/*
 * Represents one amount entry with a code, concept, file type and payment date, copied from a raw
 * record. At construction it is attached to its BalanceEntryCategory and joins that category's
 * BalanceEntries list.
 */
using System;
using P = Fenrinia.Modules.BalanceEntries;

namespace Domain
{
    public class BalanceEntry : IEntity
    {
        #region Propiedades
        public int BalanceEntryId { get; private set; }
        public decimal Amount { get; private set; }
        public string Code { get; private set; }
        public string Concept { get; private set; }
        public DateTime CreationDate { get; private set; }
        public BalanceEntryFileTypes Type { get; private set; }
        public DateTime PaymentDate { get; private set; }

        public BalanceEntryCategory BalanceEntryCategory { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Both arguments must be non-null or DomainException is thrown. The last step appends this
        /// entry to the category's list, so building an entry from the same raw twice lists it
        /// twice.
        /// </summary>
        public BalanceEntry(BalanceEntryCategory balanceEntryCategory, P.Raw raw)
        {
            if (balanceEntryCategory == null) throw new DomainException();
            if (raw == null) throw new DomainException();
            BalanceEntryId = raw.BalanceEntryId;
            Amount = raw.Amount;
            Code = raw.Code;
            Concept = raw.Concept;
            CreationDate = raw.CreationDate;
            Type = raw.Type;
            PaymentDate = raw.PaymentDate;
            BalanceEntryCategory = balanceEntryCategory;
            BalanceEntryCategory.BalanceEntries.Add(this);
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        /// <summary>
        /// Example: id 12 with concept "Water" gives "12 | Water".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} | {1}", BalanceEntryId, Concept);
        }

        public int EntityId
        {
            get
            {
                return BalanceEntryId;
            }
        }
    }
}
