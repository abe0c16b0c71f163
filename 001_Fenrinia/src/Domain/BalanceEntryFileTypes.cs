/*
 * Two balance entry file kinds, JPG and PDF; JPG is the default.
 */
namespace Domain
{
    public enum BalanceEntryFileTypes
    {
		JPG,
        PDF
    }
}
