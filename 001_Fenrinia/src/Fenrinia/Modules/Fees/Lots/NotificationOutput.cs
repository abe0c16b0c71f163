/*
 * Wraps one Raw lot fee record in a field named LotFee.
 */
namespace Fenrinia.Modules.Fees.Lots
{
    using Domain;

    public class NotificationOutput
    {
        public Raw LotFee;
    }
}
