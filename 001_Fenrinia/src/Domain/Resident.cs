/*
 * Represents a resident tied to a user and built from a resident Raw record. It turns its own
 * creation into a NewCohabitant notification. The constructor throws DomainException when the user
 * or the record is null, so User is set on every instance.
 */
using System;
using Fenrinia.Core;
using Fenrinia.Modules.Residents;

namespace Domain
{
    public class Resident : IEntity
    {
        public int ResidentId { get; private set; }

        public bool IsInvited { get; private set; }

        public DateTime CreationDate { get; private set; }

        //RELATIONS

        public User User { get; private set; }

        //MODULE

        public Resident(User user, Raw raw)
        {
            if (user == null)
            {
                throw new DomainException();
            }

            if (raw == null)
            {
                throw new DomainException();
            }

            User = user;
            
            ResidentId = raw.ResidentId;
            IsInvited = raw.IsInvited;
            CreationDate = raw.CreationDate;
        }

        //OVERRIDE

        public override string ToString()
        {
            // Reads User.Email without a null check, which holds because the constructor rejects a
            // null user.
            return string.Format("{0} | {1}", ResidentId, User.Email);
        }

        //LOCAL

        public int EntityId => ResidentId;

        #region Notifications

        public Notification GetNotification()
        {
            // The notification is keyed by the resident id and dated at CreationDate. Its English
            // and Spanish texts are looked up by the notification type's name, so both language
            // tables need an entry for that name.
            var notification = new Notification(EntityId, NotificationTypes.NewCohabitant, CreationDate);
            notification.Messages[Languages.English] = StaticLang.English[notification.Type.ToString()];
            notification.Messages[Languages.Spanish] = StaticLang.Spanish[notification.Type.ToString()];
            return notification;
        }

        #endregion

        public void Delete()
        {
           
        }
    }
}
