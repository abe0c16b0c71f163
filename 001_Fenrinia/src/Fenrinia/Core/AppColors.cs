/*
 * Names the app's color roles: primary shades, text, accent, divider and background.
 */
namespace Fenrinia.Core
{
	public enum AppColors
	{
		PrimaryColor,
		PrimaryColorDark,
		PrimaryColorLight,
        PrimaryColorText,
		TextPrimary,
        TextSecondary,
		AccentColor,
		DividerColor,
		AccentDark,
		Background,
		MyAccent
	}
}
