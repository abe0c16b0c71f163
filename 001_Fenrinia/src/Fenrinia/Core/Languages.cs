/*
 * Supported languages, with None as the default; WebApiRequest writes English for anything but
 * Spanish.
 */
namespace Fenrinia.Core
{
	public enum Languages
	{
		None,
        Spanish,
        English
	}
}
