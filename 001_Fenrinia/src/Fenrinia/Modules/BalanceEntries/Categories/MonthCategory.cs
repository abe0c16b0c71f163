/*
 * Pairs a balance entry category domain object with a list of balance entry domain objects.
 */
namespace Fenrinia.Modules.BalanceEntries.Categories
{
    using System.Collections.Generic;
    using Domain;

    public class MonthCategory
    {
        public BalanceEntryCategory Category { get; set; }

        public List<BalanceEntry> Entries { get; set; }
    }
}
