/*
 * Cooks a pushed admin message with its author and attachments, in a fixed order.
 */
namespace Fenrinia.Modules.AdminMessages
{
    using System.Collections.Generic;
    using System.Linq;
    using Fenrinia.Core;

    public class NotificationRaw : IRaw
    {
        public Raw AdminMessage { get; set; }

        public Users.Raw User { get; set; }

        public List<Modules.Attachments.Raw> Attachments { get; set; }

        public void Cook()
        {
            // The user goes first because AdminMessages.Raw.Cook looks the author up by UserId and
            // throws when absent.
            User.Cook();

            AdminMessage.Cook();

            // Attachments come last because they resolve their admin message by id; a null or
            // empty list is skipped.
            if (this.Attachments != null && this.Attachments.Any())
            {
                foreach (var i in this.Attachments)
                {
                    i.Cook();
                }
            }
        }
    }
}
