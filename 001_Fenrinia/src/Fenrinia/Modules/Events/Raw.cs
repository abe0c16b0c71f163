/*
 * Merges an event record into App.Instance.DataBag.Events. An event already held is updated from
 * the record with no notification, while a new one is built, added and announced. NotificationRaw
 * carries one record and cooks it.
 */
namespace Fenrinia.Modules.Events
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Event record; Cook updates a known event quietly or adds a new one with a notification.
    /// </summary>
    public class Raw : IRaw
    {
        public int EventId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CreationDate { get; set; }
        public bool ManageInvitations { get; set; }
        public EventMembershipStatusTypes Status { get; set; }

        public void Cook()
        {
            // Cooking needs a data bag; without one it throws DomainException rather than dropping
            // the record.
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var evt = App.Instance.DataBag.Events.GetById(EventId);

            if (evt != null)
            {
                // Returning here keeps a repeated record from raising a second notification.
                evt.Update(this);

                return;
            }

            evt = new Event(this);

            App.Instance.DataBag.Events.Add(evt);

            App.Instance.DataBag.Notifications.Add(evt.GetNotification());
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw Event;

        public void Cook()
        {
            Event.Cook();
        }
    }
}
