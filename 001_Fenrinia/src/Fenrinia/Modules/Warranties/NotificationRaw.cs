/*
 * Holds a warranty record and its notification wrapper. Cooking either one upserts the warranty
 * into DataBag by WarrantyId, updating a known warranty in place or adding a new one.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Warranties
{
    public class NotificationRaw : IRaw
    {
        public Raw Warranty;

        public void Cook()
        {
            Warranty.Cook();
        }
    }

    public class Raw : IRaw
    {
        public int WarrantyId { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }

        public int ValidDays { get; set; }

        public System.DateTime CreationDate { get; set; }

        public System.Collections.Generic.List<string> Images { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }
            
            var warranty = App.Instance.DataBag.Warranties.GetById(WarrantyId);
            if (warranty != null)
            {
                // No notification is queued for warranties, and the update keeps the id, creation
                // date and images.
                warranty.Update(this);
                return;
            }
            warranty = new global::Domain.Warranty(this);
            App.Instance.DataBag.Warranties.Add(warranty);
        }
    }
}
