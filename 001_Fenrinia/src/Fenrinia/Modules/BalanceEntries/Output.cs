/*
 * Flat view of a balance entry, carrying its category name beside the category id. Type is
 * nullable here, while the Raw form's Type is not.
 */
namespace Fenrinia.Modules.BalanceEntries
{
    using System;
    using Domain;

    public class Output
    {
        public int BalanceEntryId { get; set; }
        public string CategoryName { get; set; }
        public int BalanceEntryCategoryId { get; set; }
        public string Concept { get; set; }
        public decimal Amount { get; set; }
        public string Code { get; set; }
        public BalanceEntryFileTypes? Type { get; set; }
        public DateTime PaymentDate { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
