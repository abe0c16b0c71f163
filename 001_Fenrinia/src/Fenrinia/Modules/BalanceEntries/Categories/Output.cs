/*
 * Flat view of a balance entry category with its entries as BalanceEntries.Output items; unlike
 * the Raw form it carries no DefaultType.
 */
namespace Fenrinia.Modules.BalanceEntries.Categories
{
    using System;
    using System.Collections.Generic;
    using Domain;

    public class Output
    {
        public int BalanceEntryCategoryId { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public BalanceEntryCategoryTypes Type { get; set; }

        public List<BalanceEntries.Output> Entries { get; set; }
    }
}
