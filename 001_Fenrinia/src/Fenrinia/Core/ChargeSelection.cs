/*
 * Holds a list of payment items, each wrapped with a selected flag, and answers questions about
 * the selected ones. The parameterless constructor fills the list from
 * App.Instance.DataBag.Charges through Load, which also sets Total and Charges. The list
 * constructor takes the given items, all unselected, and leaves those two untouched. Selection
 * changes only through ToggleSelect and ClearSelection, and each Get method recomputes its sum or
 * count from the current flags on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Fenrinia.Core
{
	public class ChargeSelection
	{
		public List<SelectionEntity> Items { get; private set; } 

		public decimal Total { get; private set; }

		public int Charges { get; private set; }

		public ChargeSelection()
		{
			Items = new List<SelectionEntity>();

			Load();
		}

		public ChargeSelection(List<IPaymentItem> items)
		{
			Items = new List<SelectionEntity>();

			SetSelection(items);
		}

		public void ToggleSelect(IPaymentItem item)
		{
			foreach (var chargeItem in Items)
			{
				// On an interface type, == compares references, so every entry wrapping this exact
				// object flips, and an item not in the list changes nothing.
				if (chargeItem.Entity == item)
				{
					chargeItem.ToggleSelect();
				}
			}
		}

		public void SetSelection(List<IPaymentItem> items)
		{
			Items.Clear();

			foreach (var x in items)
			{
				Items.Add(new SelectionEntity(x, false));
			}
		}

		public List<IPaymentItem> GetSelection()
		{
			return Items.Where(x => x.Selected).Select(x => x.Entity).ToList();
		}

		public int[] GetSelectionArray()
		{
			return Items.Where(x => x.Selected).Select(x => x.Entity.EntityId).ToArray();
		}

		public void ClearSelection()
		{
			foreach (var chargeItem in Items)
			{
				chargeItem.Unselect();
			}
		}

		/// <summary>
		/// Takes charges with neither payment group nor period.
		/// </summary>
		public void Load()
		{
			var now = App.Instance.GetNow();

			var charges = from x in App.Instance.DataBag.Charges where x.PaymentGroup == null && x.Period == null select x;

			Items.Clear();
			Total = 0;
			Charges = 0;

			foreach (var charge in charges)
			{
				// Total sums Remaining over every loaded charge, selected or not, unlike GetTotal.
				Total += charge.Remaining;

				Items.Add(new SelectionEntity(charge, false));

				Charges++;
			}
		}

		public decimal GetTotal()
		{
			return Items.Where(x => x.Selected).Sum(x => x.Entity.Remaining);
		}

		public decimal GetFeesTotal()
		{
			return Items.Where(x => x.Selected).Select(x => x.Entity).Sum(x => x.Remaining);
		}

		public decimal GetPenaltiesTotal()
		{
			return Items.Where(x => x.Selected).Select(x => x.Entity).Sum(x => x.PenaltiesAmount);
		}

		public int GetCountItems()
		{
			return Items.Count(x => x.Selected);
		}
	}

	public class Selection
	{
	}
}
