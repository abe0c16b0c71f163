/*
 * Merges regulations into the data bag. A known one is updated silently, while a new one is linked
 * to its author when UserId is set, added and announced. NotificationRaw may carry the author's
 * user record and cooks it before the regulation.
 */
namespace Fenrinia.Modules.Regulations
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Rule of the settlement; a known rule is updated quietly, a new one raises a notification.
    /// </summary>
    public class Raw : IRaw
    {
        public int RegulationId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public DateTime CreationDate { get; set; }
        public int? UserId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var regulation = App.Instance.DataBag.Regulations.GetById(RegulationId);

            if (regulation != null)
            {
                regulation.Update(this);

                return;
            }

            // With no UserId the regulation is built with a null author.
            var user = UserId.HasValue ? App.Instance.DataBag.Users.GetById(UserId.Value) : null;

            regulation = new Regulation(user, this);

            App.Instance.DataBag.Regulations.Add(regulation);

            App.Instance.DataBag.Notifications.Add(regulation.GetNotification(NotificationTypes.CreateRegulation));
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw Regulation;

        public Users.Raw User;

        public void Cook()
        {
            // The user is optional here, unlike in the news notification, and it must be cooked
            // first so the lookup in Regulation.Cook finds it.
            User?.Cook();

            Regulation.Cook();
        }
    }
}
