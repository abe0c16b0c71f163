/*
 * Cooks the user before the claim, because the claim's Cook looks that user up by id and throws if
 * it is absent.
 */
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Modules.Warranties.Claims
{
    public class NotificationRaw : IRaw
    {
        public Raw WarrantyClaim;

        public Users.Raw User;

        public void Cook()
        {
            User.Cook();
            WarrantyClaim.Cook();
        }
    }
}
