/*
 * Formats a date as its month name and four-digit year in the app's current language, picking
 * English or Spanish month names from fixed tables.
 */
using System;
using Fenrinia;
using Fenrinia.Core;

namespace Fenrinia.Core
{
	public static class DateTimeExtensions
	{
		public static string GetMonthYearDisplay(this DateTime date)
		{
			// In English the result is the month, a space, then the year, so month 3 gives "March
			// " followed by the year. Any other language gives the Spanish name, " del ", then the
			// year.
			return App.Instance.Lang == Languages.English ?
				   GetMonthNameEnglish(date) + " " + date.ToString("yyyy") :
				   GetMonthNameSpanish(date) + " del " + date.ToString("yyyy");
		}

		static string GetMonthNameSpanish(DateTime date)
		{
			switch (date.Month)
			{
				case 1:
					return "Enero";
				case 2:
					return "Febrero";
				case 3:
					return "Marzo";
				case 4:
					return "Abril";
				case 5:
					return "Mayo";
				case 6:
					return "Junio";
				case 7:
					return "Julio";
				case 8:
					return "Agosto";
				case 9:
					return "Septiembre";
				case 10:
					return "Octubre";
				case 11:
					return "Noviembre";
				case 12:
					return "Diciembre";
				// DateTime.Month is always 1 to 12, so this branch is never taken.
				default:
					return "Enero";
			}
		}

		static string GetMonthNameEnglish(DateTime date)
		{
			switch (date.Month)
			{
				case 1:
					return "January";
				case 2:
					return "February";
				case 3:
					return "March";
				case 4:
					return "April";
				case 5:
					return "May";
				case 6:
					return "June";
				case 7:
					return "July";
				case 8:
					return "August";
				case 9:
					return "September";
				case 10:
					return "October";
				case 11:
					return "November";
				case 12:
					return "December";
				default:
					return "January";
			}
		}
	}
}
