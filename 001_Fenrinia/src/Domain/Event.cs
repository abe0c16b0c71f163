/*
 * Holds an event copied from a raw record. It can refresh its editable fields from a newer raw
 * record and produces a notification whose type the caller may choose. Attachment.SetEntity fills
 * its Attachments list.
 */
using Fenrinia.Core;
using P = Fenrinia.Modules.Events;
using System;
using System.Collections.Generic;

namespace Domain
{
    public class Event : IEntity
    {
        #region Propiedades
        public int EventId { get; private set; }
        public string Title { get; private set; }
        public string Body { get; private set; }
        public string Location { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        public DateTime CreationDate { get; private set; }
        public bool ManageInvitations { get; private set; }
        public EventMembershipStatusTypes Status { get; private set; }
        public List<Attachment> Attachments { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Throws DomainException on a null raw. Attachments starts empty for Attachment.SetEntity
        /// to fill.
        /// </summary>
        public Event(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            EventId = raw.EventId;
            Title = raw.Title;
            Body = raw.Body;
            Location = raw.Location;
            StartDate = raw.StartDate;
            EndDate = raw.EndDate;
            ManageInvitations = raw.ManageInvitations;
            CreationDate = raw.CreationDate;
            Status = raw.Status;
            Attachments = new List<Attachment>();
        }
        #endregion

        #region Update
        /// <summary>
        /// Text and date fields are replaced only when they differ, while Status is always taken
        /// from raw. ManageInvitations, CreationDate and EventId are left unchanged.
        /// </summary>
        internal void Update(P.Raw raw)
        {
            if (Title != raw.Title) Title = raw.Title;
            if (Body != raw.Body) Body = raw.Body;
            if (Location != raw.Location) Location = raw.Location;
            if (StartDate != raw.StartDate) StartDate = raw.StartDate;
            if (EndDate != raw.EndDate) EndDate = raw.EndDate;
            Status = raw.Status;
        }
        #endregion

        #region Notification
        /// <summary>
        /// Defaults to a creation notification. Passing another NotificationTypes value reuses the
        /// same title and date for other event notices, and both languages receive the untranslated
        /// Title.
        /// </summary>
        public Notification GetNotification(NotificationTypes type = NotificationTypes.CreateEvent)
        {
            return new Notification(EntityId, type, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = Title,
                    [Languages.Spanish] = Title
                }
            };
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0} | {1}", EventId, Title);
        }

        public int EntityId
        {
            get
            {
                return EventId;
            }
        }
    }
}
