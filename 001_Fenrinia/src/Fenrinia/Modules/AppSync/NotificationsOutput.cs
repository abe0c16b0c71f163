/*
 * Carries the notifications part of an app sync as an initially empty list.
 */
using System.Collections.Generic;

namespace Fenrinia.Modules.AppSync
{
    public class NotificationsOutput
    {
        public List<Notifications.Output> Notifications = new List<Notifications.Output>();
    }
}
