/*
 * Turns API balance entry data into a BalanceEntry attached to its category in the DataBag. The
 * category id comes from GetId. Plain entries use their own BalanceEntryCategoryId, while each
 * default type maps to a fixed id. A missing DataBag, a missing category or an unknown default
 * type all throw DomainException.
 */
namespace Fenrinia.Modules.BalanceEntries
{
    using System;
    using Categories;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int BalanceEntryId { get; set; }
        public decimal Amount { get; set; }
        public DefaultTypes DefaultType { get; set; }
        public string Code { get; set; }
        public string Concept { get; set; }
        public DateTime CreationDate { get; set; }
        public BalanceEntryFileTypes Type { get; set; }
        public DateTime PaymentDate { get; set; }
        public int BalanceEntryCategoryId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            // For example, an entry with DefaultType Charges is looked up under 999998, whatever
            // its BalanceEntryCategoryId holds.
            var balanceEntryCategory = App.Instance.DataBag.BalanceEntryCategories.GetById(GetId());

            if (balanceEntryCategory == null)
            {
                throw new DomainException();
            }

            // Crear la entrada en el balance
            var balanceEntry = new BalanceEntry(balanceEntryCategory, this);

            App.Instance.DataBag.BalanceEntries.Add(balanceEntry);
        }

        /// <summary>
        /// Maps DefaultType to the category id to look up; the four fixed ids count down from
        /// 999999 for Fees.
        /// </summary>
        private int GetId()
        {
            switch (DefaultType)
            {
                case DefaultTypes.None:
                    return BalanceEntryCategoryId;

                case DefaultTypes.Fees:
                    return 999999;

                case DefaultTypes.Charges:
                    return 999998;

                case DefaultTypes.Reservations:
                    return 999997;

                case DefaultTypes.Commissions:
                    return 999996;

                // Any DefaultTypes value outside the five listed throws, so adding an enum member
                // needs a case here.
                default:
                    throw new DomainException();
            }
        }
    }
}
