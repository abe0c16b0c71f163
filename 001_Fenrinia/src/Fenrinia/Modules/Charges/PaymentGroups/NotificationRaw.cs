/*
 * Cooks the paying user first, since the payment group's cook throws when a given UserId isn't
 * found.
 */
namespace Fenrinia.Modules.Charges.PaymentGroups
{
    public class NotificationRaw : IRaw
    {
        public Fees.PaymentGroups.Raw PaymentGroup;

        public Users.Raw User;

        public void Cook()
        {
            User.Cook();

            PaymentGroup.Cook();
        }
    }
}
