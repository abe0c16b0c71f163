/*
 * Merges a resident's reminders into the data bag. A known reminder is updated from the record
 * without a notification, and a new one is added and announced. NotificationRaw cooks one record.
 * PostModel and PutModel are the bodies sent to create a reminder for several residents and to
 * change an existing one.
 */
namespace Fenrinia.Modules.Residents.Alerts
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// A resident's reminder; a known one is updated, a new one raises a notification.
    /// </summary>
    public class Raw : IRaw
    {
        public int ResidentAlertId { get; set; }
        public int ResidentId { get; set; }
        public string Title { get; set; }
        public DateTime ScheduleDate { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsExpired { get; set; }
        public bool SendEmail { get; set; }
        public PeriodicityTypes Periodicity { get; set; }
        public ResidentAlertTypes ResidentAlertType { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            // ResidentId is not used to look anything up, so the reminder is stored without
            // checking that its resident is in the bag.
            var alert = App.Instance.DataBag.ResidentAlerts.GetById(ResidentAlertId);

            if (alert != null)
            {
                alert.Update(this);

                return;
            }

            alert = new ResidentAlert(this);

            App.Instance.DataBag.ResidentAlerts.Add(alert);

            App.Instance.DataBag.Notifications.Add(alert.GetNotification());
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw ResidentAlert;

        public void Cook()
        {
            ResidentAlert.Cook();
        }
    }

    /// <summary>
    /// Body sent to create a reminder, shared with the residents listed.
    /// </summary>
    public class PostModel
    {
        public ResidentAlertTypes ResidentAlertType { get; set; }
        public PeriodicityTypes Periodicity { get; set; }
        public DateTime ScheduleDate { get; set; }
        public bool SendEmail { get; set; }
        public string Title { get; set; }
        public List<int> Residents { get; set; }
    }

    /// <summary>
    /// Body sent to change a reminder.
    /// </summary>
    public class PutModel
    {
        /// <summary>
        /// PutModel names the reminder by id and carries only the fields that can be changed; the
        /// alert type and the residents it is shared with are not part of it.
        /// </summary>
        public int ResidentAlertId { get; set; }
        public string Title { get; set; }
        public DateTime ScheduleDate { get; set; }
        public PeriodicityTypes Periodicity { get; set; }
        public bool SendEmail { get; set; }
    }
}
