/*
 * Groups balance entries by month, then by category type, then by category, and groups month files
 * by month, so totals per month and type can be read back. ProcessData only adds to the existing
 * dictionaries, so it must follow a clear, as in DataBag.UpdateFinances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;

namespace Fenrinia.Core
{
	using Domain;

	public class FinanceDictionary
	{
		public Dictionary<DateTime, Dictionary<BalanceEntryCategoryTypes, Dictionary<BalanceEntryCategory, List<BalanceEntry>>>> MonthDictionary;

		public Dictionary<DateTime, List<MonthFile>> MonthFiles;

		public FinanceDictionary(DataBag bag)
		{
			MonthDictionary = new Dictionary<DateTime, Dictionary<BalanceEntryCategoryTypes, Dictionary<BalanceEntryCategory, List<BalanceEntry>>>>();

			MonthFiles = new Dictionary<DateTime, List<MonthFile>>();
		}

		public void ProcessData(DataBag bag)
		{
			foreach (var category in bag.BalanceEntryCategories.ToList())
			{
				foreach (var balanceEntry in category.BalanceEntries)
				{
					// Keys are the first day of the month at midnight, so a payment on the 17th at
					// 14:30 lands under the 1st of that month.
					var key = new DateTime(balanceEntry.PaymentDate.Year, balanceEntry.PaymentDate.Month, 1);

					if (!MonthDictionary.ContainsKey(key))
					{
						MonthDictionary.Add(key, new Dictionary<BalanceEntryCategoryTypes, Dictionary<BalanceEntryCategory, List<BalanceEntry>>>());
					}

					var typesOfMonth = MonthDictionary[key];

					if (!typesOfMonth.ContainsKey(category.Type))
					{
						typesOfMonth.Add(category.Type, new Dictionary<BalanceEntryCategory, List<BalanceEntry>>());
					}

					var categoriesOfType = typesOfMonth[category.Type];

					// The category object itself is the key, so grouping follows
					// BalanceEntryCategory's equality.
					if (!categoriesOfType.ContainsKey(category))
					{
						categoriesOfType.Add(category, new List<BalanceEntry>());
					}

					categoriesOfType[category].Add(balanceEntry);
				}
			}

			foreach (var filesFromMonth in bag.MonthFiles.ToList())
			{
				var key = new DateTime(filesFromMonth.Date.Year, filesFromMonth.Date.Month, 1);

				if (!MonthFiles.ContainsKey(key))
				{
					MonthFiles.Add(key, new List<MonthFile>());
				}

				MonthFiles[key].Add(filesFromMonth);
			}
		}

		/// <summary>
		/// Sums Amount over every category of the given type in the month of date, and returns 0
		/// when that month or type has no entries. For example, one category holding 100 and
		/// another holding 50 and 25 give 175.
		/// </summary>
		public decimal GetTotal(BalanceEntryCategoryTypes type, DateTime date)
		{
			var total = 0m;

			var key = new DateTime(date.Year, date.Month, 1);

			if (!MonthDictionary.ContainsKey(key))
			{
				return total;
			}

			var typesOfMonth = MonthDictionary[key];

			if (!typesOfMonth.ContainsKey(type))
			{
				return total;
			}

			foreach (var typeKeyValue in typesOfMonth[type])
			{
				foreach (var balanceEntry in typeKeyValue.Value)
				{
					total += balanceEntry.Amount;
				}
			}

			return total;
		}
	}
}
