/*
 * Models a warranty with a validity period in days and computes how much of it remains.
 * ToWarrantyData measures from the warranty's own CreationDate against a time the caller passes
 * in. GetRemainingDays, GetRemainingPercentage and GetEndDateString instead measure from the sale
 * date of the current settlement's lot, read through App.Instance. Update changes the title,
 * description and validity but keeps the id, creation date and images.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using Fenrinia.Modules.Warranties;

namespace Domain
{
    public class Warranty : IEntity
    {
        public int WarrantyId { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public int ValidDays { get; private set; }

        public DateTime CreationDate { get; private set; }

        public List<string> Images { get; set; }

        public Warranty(Raw raw)
        {
            if (raw == null)
            {
                throw new DomainException();
            }

            WarrantyId = raw.WarrantyId;
            Title = raw.Title;
            Description = raw.Description;
            ValidDays = raw.ValidDays;
            CreationDate = raw.CreationDate;
            // A missing image list becomes an empty one.
            Images = raw.Images ?? new List<string>();
        }

        internal void Update(Raw raw)
        {
            Title = raw.Title;
            Description = raw.Description;
            ValidDays = raw.ValidDays;
        }

        public void Delete()
        {
           
        }

        public int EntityId => WarrantyId;

        public WarrantyData ToWarrantyData(DateTime now)
        {
            // TimeSpan.Days truncates toward zero, so half a day left counts as 0 days and yields
            // 0 percent.
            var warrantyEndDate = CreationDate.AddDays(ValidDays);
            var remainingDays = (warrantyEndDate - now).Days;
            decimal remainingPercentage = 0;
            if (remainingDays > 0)
            {
                // The decimal cast keeps the fraction: 45 days left of 90 gives 45/90*100 = 50,
                // where integer division would give 0.
                remainingPercentage = (remainingDays/(decimal)ValidDays)*100;
            }
            var warrantyData = new WarrantyData
            {
                EndDate = warrantyEndDate,
                RemainingDays = remainingDays <= 0 ? 0 : remainingDays,
                EndDateString = warrantyEndDate.ToString("dd/MMMM/yyyy", App.Instance.Culture),
                RemainingPercentage = remainingPercentage

            };
            return warrantyData;
        }

        /// <summary>
        /// GetRemainingDays returns -1 when expired, so an expired warranty yields 0 here.
        /// </summary>
        public decimal GetRemainingPercentage()
        {
            var remainingDays = GetRemainingDays();
            if (remainingDays <= 0)
            {
                return 0;
            }
            return (remainingDays / (decimal)ValidDays) * 100;
        }

        public int GetRemainingDays(DateTime? dateTime = null)
        {
            // Without an argument, the comparison time comes from App.Instance.GetNow.
            var date = dateTime ?? App.Instance.GetNow();

            var lot = App.Instance.Settlement.Lot;
            // A lot without a sale date uses the current time as its end date. When no date is
            // passed, the difference is then under a day and the result is 0.
            var endDate = lot.SaleDate != null ? lot.SaleDate.Value.AddDays(ValidDays) : App.Instance.GetNow();
        
             var remainingDays = (endDate - date).Days;
            // Truncation means anything up to a day past the end still gives 0. Any later point
            // gives -1, e.g. two days late returns -1, not -2.
            if (remainingDays < 0)
            {
                return -1;
            }
            return remainingDays;
        }

        public string GetEndDateString()
        {
            var lot = App.Instance.Settlement.Lot;
            // Uses the same end-date rule as GetRemainingDays and formats it as day/full month
            // name/year in the app culture.
            var endDate = lot.SaleDate != null ? lot.SaleDate.Value.AddDays(ValidDays) : App.Instance.GetNow();
            return endDate.ToString("dd/MMMM/yyyy", App.Instance.Culture);
        }

        public override string ToString()
        {
            return string.Format("{0} | {1}", WarrantyId, Title);
        }
    }
}
