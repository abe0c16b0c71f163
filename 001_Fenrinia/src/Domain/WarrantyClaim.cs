/*
 * Models a warranty claim raised by a user and, when there is one, the user who confirmed it. The
 * constructor requires the record and the creating user; the confirming user may be null. Update
 * copies the reviewable fields from a newer record and reports whether the status changed, which
 * the claim record's Cook uses to decide whether to queue a notification. The status chooses both
 * the notification type and the language key for the message text. The notification is dated at
 * the review date, else the end date, else the creation date.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using Fenrinia.Modules.Warranties.Claims;

namespace Domain
{
    public class WarrantyClaim : IEntity
    {
        public int WarrantyClaimId { get; private set; }

        public string Description { get; private set; }

        public string Annotations { get; private set; }

        public int Folio { get; private set; }

        public string Code { get; private set; }

        public DateTime? ReviewDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public WarrantyClaimStatus Status { get; private set; }

        public DateTime CreationDate { get; private set; }

        public int? ConfirmUserId { get; private set; }

        public List<string> Images { get; private set; }

        //RELATION

        public User User { get; private set; }

        public User ConfirmedBy { get; private set; }

        public WarrantyClaim(User user, User confirmedBy, Raw raw)
        {
            if (raw == null)
            {
                throw new DomainException();
            }

            if (user == null)
            {
                throw new DomainException();
            }

            // ConfirmedBy may be null; ConfirmUserId is copied from the record on its own and is
            // not derived from it.
            ConfirmedBy = confirmedBy;
            User = user;

            WarrantyClaimId = raw.WarrantyClaimId;
            Annotations = raw.Annotations;
            CreationDate = raw.CreationDate;
            Description = raw.Description;
            Folio = raw.Folio;
            Status = raw.Status;
            ReviewDate = raw.ReviewDate;
            EndDate = raw.EndDate;
            ConfirmUserId = raw.ConfirmUserId;
            // Images is taken as given, so it stays null when the record has none.
            Images = raw.Images;
           
        }

        #region INTERNAL

        internal bool Update(Raw raw)
        {
            // The comparison runs before Status is overwritten. Only a status change counts, so
            // edits to the description or annotations alone return false.
            var changed = Status != raw.Status;
            
            // Folio, ConfirmUserId, Images and ConfirmedBy keep their first values.
            Annotations = raw.Annotations;
            Description = raw.Description;
            EndDate = raw.EndDate;
            ReviewDate = raw.ReviewDate;
            Status = raw.Status;

            return changed;
        }

        #endregion

        public string GetStatusName()
        {
            return StaticLang.Get(GetNotificationType().ToString());
        }

        public Notification GetNotification(NotificationTypes type)
        {
            // ReviewDate wins over EndDate, which wins over CreationDate, e.g. a claim with both
            // an end date and a review date is dated at the review.
            var date = CreationDate;
            if (EndDate != null)
            {
                date = EndDate.Value;
            }
            if (ReviewDate != null)
            {
                date = ReviewDate.Value;
            }
            var notification = new Notification(WarrantyClaimId, type, date);
            notification.SetTitle(StaticLang.Get("WarrantyClaim"));
            // The text is looked up by a key derived from Status, not from the type passed in, so
            // the message follows Status even when a different type is given.
            notification.Messages[Languages.English] = StaticLang.English[GetStringKeyByStatus()];
            notification.Messages[Languages.Spanish] = StaticLang.Spanish[GetStringKeyByStatus()];
            return notification;
        }

        public void Delete()
        {

        }

        internal NotificationTypes GetNotificationType()
        {
            // Each of the four statuses maps to a notification type; any other value throws
            // DomainException, and that exception also reaches GetStatusName.
            switch (Status)
            {
                case WarrantyClaimStatus.PendingReview:
                    return NotificationTypes.WarrantyClaimPendingReview;
                case WarrantyClaimStatus.PendingConfirmation:
                    return NotificationTypes.WarrantyClaimPendingConfirmation;
                case WarrantyClaimStatus.Rejected:
                    return NotificationTypes.WarrantyClaimRejected;
                case WarrantyClaimStatus.Confirmed:
                    return NotificationTypes.WarrantyClaimConfirmed;
                default:
                    throw new DomainException();
            }
        }

        string MessageFromStatus()
        {
            switch (Status)
            {
                case WarrantyClaimStatus.PendingReview:
                    return StaticLang.Get("PendingReview");
                case WarrantyClaimStatus.PendingConfirmation:
                    return StaticLang.Get("PendingConfirmation");
                case WarrantyClaimStatus.Rejected:
                    return StaticLang.Get("Rejecteda");
                case WarrantyClaimStatus.Confirmed:
                    return StaticLang.Get("Confirmed");
            }
            return StaticLang.Get("PendingReview");
        }

        string GetStringKeyByStatus()
        {
            // Unlike GetNotificationType, an unhandled status falls back to the PendingReview key
            // instead of throwing.
            switch (Status)
            {
                case WarrantyClaimStatus.PendingReview:
                    return "PendingReview";
                case WarrantyClaimStatus.PendingConfirmation:
                    return "PendingConfirmation";
                case WarrantyClaimStatus.Rejected:
                    return "Rejecteda";
                case WarrantyClaimStatus.Confirmed:
                    return "Confirmed";
            }
            return "PendingReview";
        }

        public override string ToString()
        {
            return string.Format("{0} | {1}", WarrantyClaimId, Description);
        }

        public int EntityId => WarrantyClaimId;

    }
}
