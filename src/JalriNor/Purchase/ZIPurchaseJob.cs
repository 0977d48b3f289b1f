/*
 * A job that also exposes the purchase answer it produces.
 */
namespace JalriNor.Purchase
{
	public interface ZIPurchaseJob : ZIJob
	{
		ZPurchaseAns purchaseAns { get; }
	}
}
