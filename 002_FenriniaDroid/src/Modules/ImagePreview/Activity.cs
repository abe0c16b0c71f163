/*
 * Shows one uploaded image full screen, loaded by Glide from the upload folder joined with the
 * code passed in the intent.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Com.Bumptech.Glide;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.ImagePreview
{
    /// <summary>
    /// Shows an uploaded image full screen; the "imageUrl" extra holds its code.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Nothing is shown once the base setup has begun finishing.
            if (IsFinishing)
            {
                return;
            }

            SetContentView(Resource.Layout.image_preview);

            var image = FindViewById<ImageView>(Resource.Id.image_preview);
            // Without the extra, GetStringExtra gives null and the joined string is the folder
            // alone.
            Glide.With(this).Load(App.Instance.ImagesUploadFolder + Intent.GetStringExtra("imageUrl")).Into(image);
        }
    }
}
