/*
 * Turns API category data into a BalanceEntryCategory and adds it to the DataBag, throwing
 * DomainException when the DataBag is not set. BalanceEntries.Raw.Cook later finds these
 * categories by id, so they must be cooked before the entries.
 */
namespace Fenrinia.Modules.BalanceEntries.Categories
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int BalanceEntryCategoryId { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public DefaultTypes DefaultType { get; set; }

        public BalanceEntryCategoryTypes Type { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var balanceEntryCategory = new BalanceEntryCategory(this);

            App.Instance.DataBag.BalanceEntryCategories.Add(balanceEntryCategory);
        }
    }
}
