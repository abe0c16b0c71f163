/*
 * Kinds of deposit transfer, with implicit values 0 and 1.
 */
using PerpetualEngine.Storage;

namespace Fenrinia.Droid.Modules.Payments.Deposits.Post
{
    public enum TransferTypes
    {
        PositiveLotBalance,
        LotFeePayment,
    }
}
