/*
 * Turns an admin message received from the API into the shared DataBag. An existing message with
 * the same id only has its title and body updated. Otherwise a new AdminMessage is created for its
 * author and stored, and its notification is queued.
 */
namespace Fenrinia.Modules.AdminMessages
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int AdminMessageId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime CreationDate { get; set; }
        public int UserId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            // The author lookup runs before the update branch, so even an update throws
            // DomainException when the user is not in the DataBag.
            var user = App.Instance.DataBag.Users.GetById(UserId);

            if (user == null)
            {
                throw new DomainException();
            }

            var adminMessage = App.Instance.DataBag.AdminMessages.GetById(AdminMessageId);

            // Updates return early and queue no notification; only new messages do.
            if (adminMessage != null)
            {
                adminMessage.Update(this.Title, this.Body);

                return;
            }

            adminMessage = new AdminMessage(user, this);

            App.Instance.DataBag.AdminMessages.Add(adminMessage);

            var notification = adminMessage.GetNotification();

            App.Instance.DataBag.Notifications.Add(notification);
        }
    }
}
