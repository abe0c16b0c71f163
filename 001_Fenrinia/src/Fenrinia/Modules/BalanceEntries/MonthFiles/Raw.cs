/*
 * Turns API month file data into a MonthFile and adds it to the DataBag. It reads
 * App.Instance.DataBag directly, so it must run only once the DataBag exists.
 */
namespace Fenrinia.Modules.BalanceEntries.MonthFiles
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int MonthFileId { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public DateTime Date { get; set; }
        public FileTypes Type { get; set; }

        public void Cook()
        {
            var monthFile = new MonthFile(this);

            App.Instance.DataBag.MonthFiles.Add(monthFile);
        }
    }
}
