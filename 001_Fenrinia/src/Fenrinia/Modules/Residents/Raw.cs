namespace Fenrinia.Modules.Residents
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Resident of the lot; its user must already be in the bag. A new resident raises the
    /// new-cohabitant notification.
    /// </summary>
    public class Raw : IRaw
    {
        public int ResidentId { get; set; }
        public int UserId { get; set; }
        public bool IsInvited { get; set; }
        public DateTime CreationDate { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.Residents.GetById(ResidentId) != null)
            {
                return;
            }

            var resident = new Resident(App.Instance.DataBag.Users.GetById(UserId), this);

            App.Instance.DataBag.Residents.Add(resident);

            App.Instance.DataBag.Notifications.Add(resident.GetNotification());
        }
    }
}
