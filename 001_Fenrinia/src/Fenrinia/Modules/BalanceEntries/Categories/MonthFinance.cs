/*
 * Holds a list of category groupings with a decimal total that nothing here computes.
 */
namespace Fenrinia.Modules.BalanceEntries.Categories
{
    using System.Collections.Generic;

    public class MonthFinance
    {
        public List<MonthCategory> MonthCategory { get; set; }

        public decimal Total { get; set; }
    }
}
