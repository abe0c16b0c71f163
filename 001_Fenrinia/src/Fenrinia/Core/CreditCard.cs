/*
 * Static helpers that check card input before payment. IsValidNumber checks the prefix, the
 * length, that every character is a digit, and then the Luhn checksum. GetValidExpirationDate
 * checks a month and year against the settlement-local date from App.GetNow and returns a short
 * text form. GetHermosilloTime is a fixed clock seven hours behind UTC.
 */
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Fenrinia.Core
{
    public class CreditCard
    {
        /// <summary>
        /// A null number throws at StartsWith. "4111111111111111" passes every check.
        /// </summary>
        public static bool IsValidNumber(string number)
        {
            if (!number.StartsWith("4") && !number.StartsWith("5")) return false;
            if (number.Length != 16) return false;
            Int64 intentNumber = 0;
            // NumberStyles.None rejects signs, spaces and separators, and 16 digits always fit in
            // Int64, so this only confirms that every character is a digit.
            var success = Int64.TryParse(number, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out intentNumber);
            if (!success) return false;
            if (!Luhn(number)) return false;
            return true;
        }
        /// <summary>
        /// Doubles the digits at even indexes. For 16 digits these are every second digit from the
        /// right, starting beside the check digit. For 4111111111111111 the doubled digits add to
        /// 22 and the rest to 8, so the sum is 30 and the number passes.
        /// </summary>
        static bool Luhn(string number)
        {
            if (String.IsNullOrEmpty(number)) return false;
            if (number.Length != 16) return false;

            int sum = 0;

            List<int> intArray = new List<int>(16);
            foreach (char c in number)
            {
                intArray.Add(Convert.ToInt32(c.ToString()));
            }

            int temp;
            for (int i = 0; i < intArray.Count; i++)
            {
                temp = intArray[i];

                if (i % 2 == 0)
                {
                    temp = temp * 2;
                    if (temp > 9) temp -= 9;
                }
                sum += temp;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// Returns null for an out-of-range month, a year outside now.Year through now.Year + 15,
        /// or a month already past. Each GetNow call can trigger Logout when no settlement is
        /// loaded.
        /// </summary>
        public static string GetValidExpirationDate(int month, int year)
        {
            if (month < 1 || month > 12) return null;
            if (year < App.Instance.GetNow().Year ||
               year > App.Instance.GetNow().Year + 15)
            {
                return null;
            }

            DateTime intentDate;
            var success = DateTime.TryParseExact(
               String.Format("1/{0}/{1}", month, year), "d/M/yyyy",
               System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
               out intentDate);
            if (!success) return null;
            if (intentDate < new DateTime(App.Instance.GetNow().Year, App.Instance.GetNow().Month, 1))
            {
                return null;
            }

            // Gives the two-digit month and year minus 2000, so month 3 of 2027 becomes "03/27".
            return String.Format("{0}/{1}",
            month.ToString("00"),
            year - 2000);
        }

        /// <summary>
        /// Uses a constant seven-hour offset and ignores the settlement's TimeZoneOffset that
        /// GetNow applies.
        /// </summary>
        public static DateTime GetHermosilloTime()
        {
            return DateTime.UtcNow.AddSeconds(-(7 * 3600));
        }
    }
}
