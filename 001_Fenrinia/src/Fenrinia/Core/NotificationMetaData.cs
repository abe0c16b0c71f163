/*
 * Holds ids parsed from a push notification. The value -1 marks a field that is still unset, and
 * Type is filled in only by a successful IsValid call.
 */
using System;
using Domain;
using Fenrinia.Modules.Notifications;

namespace Fenrinia.Core
{
    public class NotificationMetaData
    {
        public bool? RequiresSessionChange = null;
        public bool Redirecting = false;
        /// <summary>
        /// Fails if any id is still -1 or TypeId is not a defined NotificationTypes value; when it
        /// succeeds, it sets Type.
        /// </summary>
        public bool IsValid()
        {
            if (Id == -1
               || TypeId == -1
               || SessionId == -1) return false;
            if (!Enum.IsDefined(typeof(NotificationTypes), TypeId)) return false;
            Type = (NotificationTypes)TypeId;
            return true;
        }
        public NotificationTypes Type = NotificationTypes.None;
        public int TypeId = -1;
        public int Id = -1;
        public int SessionId = -1;
    }
}
