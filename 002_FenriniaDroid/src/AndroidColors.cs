/*
 * Turns the shared palette in App.Colors, which holds color strings keyed by AppColors, into
 * Android Color values. The dictionary is built once, when the class is first used, and
 * Color.ParseColor reads each string.
 */
using Android.Graphics;
using Fenrinia.Core;
using System.Collections.Generic;

namespace Fenrinia.Droid
{
    public class AndroidColors
    {
        /// <summary>
        /// App.Colors must already hold all nine keys and parseable strings when this runs, or
        /// building the dictionary throws. Only these nine AppColors keys are present, so looking
        /// up any other key throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<AppColors, Color> Colors = new Dictionary<AppColors, Color>
        {
            { AppColors.PrimaryColor, Color.ParseColor(App.Colors[AppColors.PrimaryColor]) },        
            { AppColors.PrimaryColorLight, Color.ParseColor(App.Colors[AppColors.PrimaryColorLight]) },
            { AppColors.AccentColor, Color.ParseColor(App.Colors[AppColors.AccentColor]) },
            { AppColors.AccentDark, Color.ParseColor(App.Colors[AppColors.AccentDark]) },
            { AppColors.TextPrimary, Color.ParseColor(App.Colors[AppColors.TextPrimary]) },
            { AppColors.TextSecondary, Color.ParseColor(App.Colors[AppColors.TextSecondary]) },
            { AppColors.DividerColor, Color.ParseColor(App.Colors[AppColors.DividerColor]) },
            { AppColors.Background, Color.ParseColor(App.Colors[AppColors.Background]) },
            { AppColors.MyAccent, Color.ParseColor(App.Colors[AppColors.MyAccent]) },
        };
    }
}
