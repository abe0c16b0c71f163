/*
 * Upserts a charge category into the DataBag. When one with the same ChargeCategoryId exists it is
 * updated from this data; otherwise a new ChargeCategory is created and added. A missing DataBag
 * throws DomainException, and no notification is raised either way.
 */
namespace Fenrinia.Modules.Charges.Categories
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int ChargeCategoryId { get; set; }
        public string Title { get; set; }
        public DateTime CreationDate { get; set; }
        public ChargeCategoryType Type { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var chargeCategory = App.Instance.DataBag.ChargeCategories.GetById(ChargeCategoryId);

            if (chargeCategory != null)
            {
                chargeCategory.Update(this);

                return;
            }

            chargeCategory = new ChargeCategory(this);

            App.Instance.DataBag.ChargeCategories.Add(chargeCategory);
        }
    }
}
