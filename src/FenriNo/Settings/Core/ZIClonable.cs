/*
 * Cloning contract. Because T is covariant, a ZIClonable of a derived class can serve as one of
 * its base class.
 */
namespace FenriNo.Settings.Core
{
	public interface ZIClonable<out T>
		where T: class
	{
		T Clone();
	}
}
