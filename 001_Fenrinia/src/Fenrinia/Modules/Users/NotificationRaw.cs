/*
 * Wraps a user record and cooks it into DataBag; User has to be non-null.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Users
{
    public class NotificationRaw : IRaw
    {
        public Raw User;

        public void Cook()
        {
            User.Cook();
        }
    }
}
