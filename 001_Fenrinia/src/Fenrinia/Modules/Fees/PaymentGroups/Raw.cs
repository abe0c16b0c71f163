/*
 * Records a payment group from the API in the DataBag, once per PaymentId; a group already present
 * makes Cook return without changes. Otherwise Cook resolves the optional user and applies each
 * detail line to its charge or fee. It collects those that end up settled or were already paid,
 * then builds a PaymentGroup from them, adds it and queues its notification. Charges and fees must
 * be cooked before this runs, since a missing one throws.
 */
namespace Fenrinia.Modules.Fees.PaymentGroups
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int PaymentId { get; set; }
        public decimal Total { get; set; }
        public decimal Discounts { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime EndDate { get; set; }
        public PaymentTypes PaymentType { get; set; }
        public int? UserId { get; set; }
        public int? PayingPersonId { get; set; }

        public List<RawDetail> Details { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var paymentGroup = App.Instance.DataBag.PaymentGroups.GetById(PaymentId);

            if (paymentGroup != null)
            {
                return;
            }

            User user = null;

            // A null UserId is allowed and leaves user null, but a set UserId that is not in the
            // DataBag throws.
            if (UserId != null)
            {
                user = App.Instance.DataBag.Users.GetById(UserId.Value);

                if (user == null)
                {
                    throw new DomainException();
                }
            }

            var fees = new List<Fee>();

            var charges = new List<Charge>();

            // A null Details becomes an empty list, so the group is then built with no fees and no
            // charges.
            if (Details == null)
            {
                Details = new List<RawDetail>();
            }

            foreach (var item in Details)
            {
                if (item.Type == PaymentDetailTypes.Charge)
                {
                    var charge = App.Instance.DataBag.Charges.GetById(item.Id);

                    if (charge == null)
                    {
                        throw new DomainException("charge not found");
                    }

                    // A charge already tied to a payment group is not updated again; it is
                    // collected once, deduplicated by EntityId, whatever its remaining amount.
                    if (charge.PaymentGroup != null)
                    {
                        if (!charges.Any(x => x.EntityId == charge.EntityId))
                        {
                            charges.Add(charge);
                        }

                        continue;
                    }

                    // Whether the charge joins depends only on its Remaining after this update:
                    // exactly zero joins, and any non-zero remainder keeps it out of the group.
                    charge.Update(item);

                    if (charge.Remaining == 0)
                    {
                        charges.Add(charge);
                    }
                }
                else
                {
                    // Every detail type other than Charge is treated as a fee and looked up in
                    // DataBag.Fees.
                    var fee = App.Instance.DataBag.Fees.GetById(item.Id);

                    if (fee == null)
                    {
                        throw new DomainException("fee not found");
                    }

                    // A fee that already carries a PaymentId is not updated again; it is collected
                    // once, matched by LotFeeId.
                    if (fee.PaymentId != null)
                    {
                        if (!fees.Any(x => x.LotFeeId == fee.LotFeeId))
                        {
                            fees.Add(fee);
                        }

                        continue;
                    }

                    // Same rule as for charges: only a fee whose Remaining is exactly zero
                    // afterwards joins the group.
                    fee.Update(item);

                    if (fee.Remaining == 0)
                    {
                        fees.Add(fee);
                    }
                }
            }

            paymentGroup = new PaymentGroup(user, fees, charges, this);

            App.Instance.DataBag.PaymentGroups.Add(paymentGroup);

            var notification = paymentGroup.GetNotification();

            App.Instance.DataBag.Notifications.Add(notification);
        }
    }
}
