/*
 * Lot deposit request states; None comes first, so it is the default value.
 */
namespace Domain
{
    public enum LotDepositRequestStatusTypes
    {
        None, 
        Pending, 
        Accepted, 
        Rejected
    }
}
