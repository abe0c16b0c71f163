/*
 * Fee kinds, flat amount or by lot square meters; None is the default.
 */
namespace Domain
{
	public enum FeeTypes
	{
        None,
		FlatAmount,
		LotSquareMeters
	}
}
