/*
 * Bundles the records behind a suggestion notification and cooks the users and category before the
 * suggestion, whose Cook looks them up by id and throws if they are absent.
 */
using Domain;
using Fenrinia.Core;
using Fenrinia.Modules.Lots;
using Fenrinia.Modules.Users;

namespace Fenrinia.Modules.Suggestions
{
    public class NotificationRaw : IRaw
    {
        public Categories.Raw Category;

        public Raw Suggestion;

        public Users.Raw Resident;

        public Users.Raw ProcessedBy;

        public Users.Raw FinishedBy;

        public void Cook()
        {
            // Resident and Suggestion must be non-null; the other three are optional and skipped
            // when null.
            Resident.Cook();
            ProcessedBy?.Cook();
            FinishedBy?.Cook();
            Category?.Cook();
            Suggestion.Cook();
        }
    }
}
