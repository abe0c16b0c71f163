/*
 * Lot deposit request kinds; PositiveLotBalance comes first, so it is the default.
 */
namespace Domain
{
    public enum LotDepositRequestTypes
    {
        PositiveLotBalance,
        LotFeePayment
    }
}
