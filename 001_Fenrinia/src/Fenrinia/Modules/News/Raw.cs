/*
 * Merges news items into the data bag. A known item is updated with no notification, while a new
 * item is linked to its author from Users and announced. NotificationRaw cooks the author's user
 * record before the item so the lookup can find it.
 */
namespace Fenrinia.Modules.News
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// News record; its author must already be in the bag.
    /// </summary>
    public class Raw : IRaw
    {
        public int NewId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public DateTime CreationDate { get; set; }
        public int UserId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var item = App.Instance.DataBag.News.GetById(NewId);

            if (item != null)
            {
                item.Update(this);

                return;
            }

            item = new New(App.Instance.DataBag.Users.GetById(UserId), this);

            App.Instance.DataBag.News.Add(item);

            App.Instance.DataBag.Notifications.Add(item.GetNotification(NotificationTypes.CreateNew));
        }
    }

    public class NotificationRaw : IRaw
    {
        public Raw New;

        public Users.Raw User;

        public void Cook()
        {
            // Order matters: the author must be in Users before New.Cook looks it up by UserId.
            User.Cook();

            New.Cook();
        }
    }
}
