/*
 * Models an administrator message with a title and body. It is bound at construction to the User
 * who owns it and holds the Attachment objects that register themselves through
 * Attachment.SetEntity. It can also turn itself into a Notification keyed by its id.
 */
using Fenrinia.Core;
using Fenrinia.Modules.AdminMessages;
using System;
using System.Collections.Generic;

namespace Domain
{
    public class AdminMessage : IEntity
    {
        #region Propiedades
        public int AdminMessageId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime CreationDate { get; set; }

        public User User { get; set; }
        public List<Attachment> Attachments { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws DomainException when user is null. Only raw's id, title, body and creation date
        /// are copied, and the attachment list starts empty so Attachment.SetEntity can add to it.
        /// </summary>
        public AdminMessage(User user, Raw raw)
        {
            if (user == null)
            {
                throw new DomainException();
            }

            User = user;
            AdminMessageId = raw.AdminMessageId;
            Title = raw.Title;
            Body = raw.Body;
            CreationDate = raw.CreationDate;
            Attachments = new List<Attachment>();
        }
        #endregion

        #region Entity
        public int EntityId
        {
            get
            {
                return AdminMessageId;
            }
        }
        #endregion

        #region Notification
        /// <summary>
        /// The English and Spanish messages both use the same Title, since no translated text is
        /// kept. The notification date is the message's CreationDate.
        /// </summary>
        public Notification GetNotification()
        {
            return new Notification(EntityId, NotificationTypes.AdminMessage, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = Title,
                    [Languages.Spanish] = Title
                }
            };
        }
        #endregion

        #region Update
        /// <summary>
        /// Overwrites both fields as given, with no checks, and leaves CreationDate, User and
        /// attachments as they were.
        /// </summary>
        public void Update(string title, string body)
        {
            Title = title;
            Body = body;
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion
    }
}
