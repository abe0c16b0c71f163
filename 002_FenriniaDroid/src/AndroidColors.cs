using Android.Graphics;
using Fenrinia.Core;
using System.Collections.Generic;

namespace Fenrinia.Droid
{
    /// <summary>
    /// Android-side copy of the shared theme colours; entries are parsed once, when the class is
    /// first used, so every screen shares the same Color values.
    /// </summary>
    public class AndroidColors
    {
        /// <summary>
        /// Color.ParseColor throws on a malformed code, and App.Colors throws if a key is absent,
        /// so such an error surfaces at first access of this class.
        /// </summary>
        public static Dictionary<AppColors, Color> Colors = new Dictionary<AppColors, Color>
        {
            { AppColors.Primary, Color.ParseColor(App.Colors[AppColors.Primary]) },        
            { AppColors.PrimaryLight, Color.ParseColor(App.Colors[AppColors.PrimaryLight]) },
            { AppColors.Accent, Color.ParseColor(App.Colors[AppColors.Accent]) },
            { AppColors.AccentDark, Color.ParseColor(App.Colors[AppColors.AccentDark]) },
            { AppColors.TextColor, Color.ParseColor(App.Colors[AppColors.TextColor]) },
            { AppColors.TextColorSecondary, Color.ParseColor(App.Colors[AppColors.TextColorSecondary]) },
            { AppColors.Separator, Color.ParseColor(App.Colors[AppColors.Separator]) },
            { AppColors.Background, Color.ParseColor(App.Colors[AppColors.Background]) },
        };
    }
}
