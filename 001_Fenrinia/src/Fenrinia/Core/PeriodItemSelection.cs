/*
 * Builds a payable list of unpaid fee and charge items from the periods in App.Instance.DataBag
 * and wraps each item with a selection flag. Select applies the payment order: picking one item
 * also selects everything that must be paid before it. Totals and counts are filled in by Load for
 * the whole list, while the Get methods sum only the selected items. DataBag must be loaded before
 * construction, since the parameterless constructor calls Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Fenrinia.Core
{
    public class PeriodItemSelection
    {
        public List<SelectionEntity> Items { get; private set; }
        /// <summary>
        /// Total, FeesTotal, ChargesTotal, Fees and Charges describe the list as loaded, not the
        /// current selection.
        /// </summary>
        public decimal Total { get; private set; }
        public decimal FeesTotal { get; private set; }
        public decimal ChargesTotal { get; private set; }
        public bool ShowFutureItems { get; private set; }
        public int Fees { get; private set; }
        public int Charges { get; private set; }

        public PeriodItemSelection()
        {
            Items = new List<SelectionEntity>();
            Load();
        }

        /// <summary>
        /// Wraps the given items, all unselected, without calling Load, so the totals and counts
        /// stay zero.
        /// </summary>
        public PeriodItemSelection(List<IPaymentItem> items)
        {
            Items = new List<SelectionEntity>();
            SetSelection(items);
        }

        /// <summary>
        /// The comparison is reference equality because item is typed as an interface; every
        /// wrapper around the same object is flipped.
        /// </summary>
        public void ToggleSelect(IPaymentItem item)
        {
            foreach (var itemObj in Items)
            {
                if (itemObj.Entity == item)
                {
                    itemObj.ToggleSelect();
                }
            }
        }
        public void SetSelection(List<IPaymentItem> items)
        {
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(new SelectionEntity(item, false));
            }
        }
        public List<IPaymentItem> GetSelection()
        {
            return Items.Where(x => x.Selected)
               .Select(x => x.Entity)
               .ToList();
        }
        public int[] GetSelectionArray()
        {
            return Items.Where(x => x.Selected)
               .Select(x => x.Entity.EntityId)
               .ToArray();
        }
        public void ClearSelection()
        {
            foreach (SelectionEntity item in Items)
            {
                item.Unselect();
            }
        }
        /// <summary>
        /// Clears the selection, then walks Items. The chosen item is selected. In the same period,
        /// a fee pulls in fees with a lower Priority value, while a charge pulls in all fees and
        /// lower-priority charges. Every item in earlier periods is selected. For example, picking
        /// a February charge of priority 2 selects all January items, February's fees and February
        /// charges below priority 2. It always returns true.
        /// </summary>
        public bool Select(SelectionEntity selected)
        {
            ClearSelection();
            foreach (var x in Items)
            {
                // Items with nothing remaining are never selected, even the chosen one.
                if (x.Entity.Remaining == 0)
                {
                    continue;
                }
                else if (x.Entity.EntityId == selected.Entity.EntityId)
                {
                    // ClearSelection just ran, so this toggle can only turn the item on.
                    ToggleSelect(x.Entity);
                    continue;
                }
                else if (x.Entity.Period.StartDate == selected.Entity.Period.StartDate)
                {
                    if (selected.Entity.ItemType == PaymentItemType.Fee)
                    {
                        if (x.Entity.ItemType == PaymentItemType.Fee &&
                           x.Entity.Priority < selected.Entity.Priority)
                        {
                            ToggleSelect(x.Entity);
                        }
                    }
                    else
                    {
                        if (x.Entity.ItemType == PaymentItemType.Fee)
                        {
                            ToggleSelect(x.Entity);
                        }
                        else if (x.Entity.ItemType == PaymentItemType.Charge &&
                                      x.Entity.Priority < selected.Entity.Priority)
                        {
                            ToggleSelect(x.Entity);
                        }
                    }
                }
                else if (x.Entity.Period.StartDate < selected.Entity.Period.StartDate)
                {
                    ToggleSelect(x.Entity);
                }
            }
            return true;
        }

        /// <summary>
        /// A one-way switch: once it is on, it stays on. The reload rebuilds Items, so the current
        /// selection is lost.
        /// </summary>
        public void ShowFutureFees()
        {
            if (ShowFutureItems) return;
            ShowFutureItems = true;
            Load();
        }

        public void Load()
        {
            var hermosilloNow = App.Instance.GetNow();

            // Periods are compared against the first day of the current month in settlement-local
            // time.
            var thisMonth = new DateTime(hermosilloNow.Year, hermosilloNow.Month, 1);

            // Takes unpaid periods, meaning those with no PaymentId, that start on or before this
            // month, oldest first. With ShowFutureItems on, the date limit is dropped.
            var periods = App.Instance.DataBag.Periods
                                    .Where(x => x.StartDate <= thisMonth && x.PaymentId == null)
                                    .OrderBy(x => x.StartDate)
                                    .ToList();

            if (ShowFutureItems)
            {
                periods = App.Instance.DataBag.Periods
                                    .Where(x => x.PaymentId == null)
                                    .OrderBy(x => x.StartDate)
                                    .ToList();
            }

            Items.Clear();
            Total = 0;
            FeesTotal = 0;
            ChargesTotal = 0;
            Fees = 0;
            Charges = 0;
            foreach (var period in periods)
            {
                var fees = period.Fees
                    .OrderBy(x => x.Priority).ToList();

                // Items end up ordered by period, then fees by Priority, then charges by Priority,
                // which is the order Select walks.
                foreach (var item in fees)
                {
                    // Items already in a payment group are left out of both the list and the
                    // totals.
                    if (item.PaymentGroup == null)
                    {
                        Total += item.Remaining;
                        Items.Add(new SelectionEntity(item, false));
                        FeesTotal += item.Remaining;
                        Fees++;
                    }
                }

                var charges = period.Charges.OrderBy(x => x.Priority);
                foreach (var item in charges)
                {
                    if (item.PaymentGroup == null)
                    {
                        Total += item.Remaining;
                        Items.Add(new SelectionEntity(item, false));
                        // ChargesTotal includes penalties but Total does not. With a fee of 100
                        // and a charge of 50 carrying a penalty of 10, Total is 150, FeesTotal 100
                        // and ChargesTotal 60.
                        ChargesTotal += item.Remaining + item.PenaltiesAmount;
                        Charges++;
                    }
                }
            }
        }

        public decimal GetTotal()
        {
            return Items
                  .Where(x => x.Selected)
                  .Sum(x => x.Entity.Remaining);
        }

        public decimal GetFeesTotal()
        {
            return Items
                  .Where(x => x.Selected)
                  .Select(x => x.Entity)
                  .Sum(x => x.Remaining);
        }

        /// <summary>
        /// Adds PenaltiesAmount over every selected item, whatever its type.
        /// </summary>
        public decimal GetPenaltiesTotal()
        {
            return Items
                  .Where(x => x.Selected)
                  .Select(x => x.Entity)
                  .Sum(x => x.PenaltiesAmount);
        }

        public int GetCountFees()
        {
            return Items
                  .Where(x => x.Selected)
                  .Count();
        }
    }

}
