/*
 * Models a resident suggestion and keeps it in step with the records that arrive for it. The
 * constructor requires a user and a record, and also requires a category whenever the record has
 * an EndDate. Update replaces the workflow fields from a later record and moves the suggestion
 * between category lists. The id, creator, creation date and images stay as first set. The status
 * decides the notification type, which drives both GetNotification and the localized text returned
 * by GetStatusText.
 */
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using Fenrinia.Modules.Suggestions;

namespace Domain
{
    public class Suggestion : IEntity
    {
        public int SuggestionId { get; private set; }

        public string Description { get; private set; }

        public SuggestionStatusTypes Status { get; private set; }

        public DateTime CreationDate { get; private set; }

        public int Folio { get; private set; }

        public DateTime? ProcessStartDate { get; private set; }

        public DateTime? LimitDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public string Comment { get; private set; }

        public string EndComment { get; private set; }

        public int FinishedBy { get; private set; }

        public int ProcessedBy { get; private set; }

        //RELATION

        public SuggestionCategory SuggestionCategory { get; private set; }

        public User User { get; private set; }

        public List<string> Images { get; private set; }

        public Suggestion(SuggestionCategory suggestionCategory, User user, Raw raw)
        {
            if (user == null)
            {
                throw new DomainException();
            }

            if (raw == null)
            {
                throw new DomainException();
            }

            // A record with an EndDate must name a category; one without an EndDate may have none,
            // leaving SuggestionCategory null.
            if (raw.EndDate.HasValue && suggestionCategory == null)
            {
                throw new DomainException();
            }

            if (suggestionCategory != null)
            {
                SuggestionCategory = suggestionCategory;
                // The back-reference is added here; Update moves it when the category changes.
                SuggestionCategory.Suggestions.Add(this);
            }
            

            SuggestionId = raw.SuggestionId;
            Comment = raw.Comment;
            CreationDate = raw.CreationDate;
            Description = raw.Description;
            EndComment = raw.EndComment;
            EndDate = raw.EndDate;
            Folio = raw.Folio;
            LimitDate = raw.LimitDate;
            ProcessStartDate = raw.ProcessStartDate;
            Status = raw.Status;
            User = user;
            ProcessedBy = raw.ProcessedBy;
            FinishedBy = raw.FinishedBy;
            // A missing image list becomes an empty one, so callers can enumerate Images without a
            // null check.
            Images = raw.Images ?? new List<string>();
        }

        public string GetStatusText()
        {
            // Goes through GetNotificationType, so a status outside the four handled values throws
            // DomainException here too.
            return StaticLang.Get(GetNotificationType().ToString());
        }

        #region INTERNAL

        internal void Update(SuggestionCategory suggestionCategory, Raw raw)
        {
            // This is a reference comparison. When the category object differs, the suggestion
            // leaves the old list and joins the new one. Either side may be null, e.g. moving from
            // no category to a category only adds, and moving the other way only removes.
            if (SuggestionCategory != suggestionCategory)
            {
                SuggestionCategory?.Suggestions.Remove(this);
                suggestionCategory?.Suggestions.Add(this);
            }
            SuggestionCategory = suggestionCategory;
            Comment = raw.Comment;
            Description = raw.Description;
            EndComment = raw.EndComment;
            EndDate = raw.EndDate;
            Folio = raw.Folio;
            LimitDate = raw.LimitDate;
            ProcessStartDate = raw.ProcessStartDate;
            Status = raw.Status;
            ProcessedBy = raw.ProcessedBy;
            FinishedBy = raw.FinishedBy;
        }

        internal Notification GetNotification()
        {
            var notificationType = GetNotificationType();
            // The date is CreationDate whatever the status, so a notification raised after an
            // update still carries the original creation date.
            var notification = new Notification(EntityId, notificationType, CreationDate);
            notification.Messages[Languages.English] = StaticLang.English[notification.Type.ToString()];
            notification.Messages[Languages.Spanish] = StaticLang.Spanish[notification.Type.ToString()];
            return notification;
        }

        internal NotificationTypes GetNotificationType()
        {
            // Each of the four statuses maps to its own notification type; any other value throws
            // DomainException.
            switch (Status)
            {
                case SuggestionStatusTypes.Created:
                    return NotificationTypes.SuggestionCreated;
                case SuggestionStatusTypes.InProcess:
                    return NotificationTypes.SuggestionInProcess;
                case SuggestionStatusTypes.Finished:
                    return NotificationTypes.SuggestionFinished;
                case SuggestionStatusTypes.Rejected:
                    return NotificationTypes.SuggestionRejected;
                default:
                    throw new DomainException();
            }
        }
        #endregion Internal

        public void Delete()
        {

        }

        public int EntityId => SuggestionId;

        public override string ToString()
        {
            return string.Format("{0} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9}", SuggestionId, Comment, EndComment, Description, EndDate, ProcessStartDate, LimitDate, CreationDate, Status, Folio);
        }
    }
}
