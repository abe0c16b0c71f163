/*
 * Carries the finance part of an app sync: balance entry categories, month files and balance
 * entries. BalanceEntries.Raw.Cook throws when its category is missing, so categories must be
 * cooked before entries.
 */
namespace Fenrinia.Modules.AppSync
{
    using System.Collections.Generic;
    using Modules.AdminMessages;
    using Modules.BalanceEntries;
    using Modules.BalanceEntries.Categories;
    using Modules.BalanceEntries.MonthFiles;

    public class FinanceOutput
    {
        public List<Modules.BalanceEntries.Categories.Raw> BalanceEntryCategories = new List<Modules.BalanceEntries.Categories.Raw>();

        public List<Modules.BalanceEntries.MonthFiles.Raw> MonthFiles = new List<Modules.BalanceEntries.MonthFiles.Raw>();

        public List<Modules.BalanceEntries.Raw> BalanceEntries = new List<Modules.BalanceEntries.Raw>();
    }
}
