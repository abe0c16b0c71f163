/*
 * Applies one warranty-claim record to DataBag and queues notifications. It resolves the creating
 * user and, when set, the confirming user, throwing DomainException if either is missing. A known
 * claim is updated and notified only when its status changed. A new claim is stored and notified
 * every time.
 */
using System;
using System.Collections.Generic;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Warranties.Claims
{
    public class Raw : IRaw
    {
        public int WarrantyClaimId { get; set; }

        public string Description { get; set; }

        public string Annotations { get; set; }

        public int Folio { get; set; }

        public DateTime? ReviewDate { get; set; }

        public DateTime? EndDate { get; set; }

        public WarrantyClaimStatus Status { get; set; }

        public DateTime CreationDate { get; set; }

        public int? ConfirmUserId { get; set; }

        // RELATIONS

        public int UserId { get; set; }

        public List<string> Images { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var user = App.Instance.DataBag.Users.GetById(UserId);
            if (user == null)
            {
                throw new DomainException();
            }

            User confirmedBy = null;
            // A null ConfirmUserId is allowed and leaves ConfirmedBy null; a given id that is not
            // found throws.
            if (ConfirmUserId.HasValue)
            {
                confirmedBy = App.Instance.DataBag.Users.GetById(ConfirmUserId.Value);
                if (confirmedBy == null)
                {
                    throw new DomainException();
                }
            }


            // The user lookups above run before this branch, so an unknown user fails even when
            // the claim already exists.
            var warrantyClaim = App.Instance.DataBag.WarrantyClaims.GetById(WarrantyClaimId);
            if (warrantyClaim != null)
            {
                // Update returns true only for a status change, so repeated records with the same
                // status add no notification.
                if(warrantyClaim.Update(this))
                {
                    var type = warrantyClaim.GetNotificationType();
                    var notif = warrantyClaim.GetNotification(type);
                    App.Instance.DataBag.Notifications.Add(notif);
                }
                
                return;
            }

            warrantyClaim = new WarrantyClaim(user, confirmedBy, this);
            App.Instance.DataBag.WarrantyClaims.Add(warrantyClaim);
            var notificationType = warrantyClaim.GetNotificationType();
            var notification = warrantyClaim.GetNotification(notificationType);
            App.Instance.DataBag.Notifications.Add(notification);
        }
    }
}
