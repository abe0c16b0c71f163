/*
 * Describes one session. When cooked, it adds resident sessions to the app's user-session list, at
 * most once per SessionId.
 */
using System.Linq;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Sessions
{
    public class Raw 
    {
        public int SessionId { get; set; }

        public SessionTypes SessionType { get; set; }

        public string Address { get; set; }

        public bool HasAccess { get; set; }

        public string Alias { get; set; }

        public string Location { get; set; }
        
        public string ImageCode { get; set; }
        
        public void Cook()
        {
            // Throws DomainException when DataBag is null, before any check on the session type,
            // even though the list written to is under UserData.
            if (App.Instance.DataBag == null)
            {
                throw new global::Domain.DomainException();
            }

            if (SessionType != SessionTypes.Resident)
            {
                return;
            }
            // A session whose id is already listed is skipped, so cooking the same record twice
            // adds it once and the first object stays in the list.
            if (App.Instance.UserData.Sessions.Residents.Any(x => x.SessionId == SessionId))
            {
                return;
            }
            App.Instance.UserData.Sessions.Residents.Add(this);
        }
    }
}
