/*
 * Backs an image strip for a warranty request from a list of paths passed in. Each path is
 * appended to ImagesUploadFolder and loaded with Glide, and a tap opens a larger copy in a dialog.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Fenrinia.Core;
using Object = Java.Lang.Object;
using Com.Bumptech.Glide;
using System.Collections.Generic;
using Domain;

namespace Fenrinia.Droid.Modules.Warranties.Requests.Detail
{
    public class Adapter : RecyclerView.Adapter
    {
        private BaseActivity BaseActivity { get; set; }
        private List<string> ImageUris { get; set; }

        public Adapter(BaseActivity baseActivity, List<string> images)
        {
            this.BaseActivity = baseActivity;
            // Keeps the caller's list object rather than a copy, so items the caller adds later
            // change ItemCount.
            ImageUris = images;
        }

        private void OnClick(int position)
        {
            var url = ImageUris[position];

            var image = new ImageView(BaseActivity);
            // Width is fixed at 600 pixels; the height follows the image.
            var layoutParams = new LinearLayout.LayoutParams(600, LinearLayout.LayoutParams.WrapContent);
            image.SetPadding(16, 16, 16, 16);
            image.LayoutParameters = layoutParams;
            // The dialog's only button, OK, just closes it.
            var dialog = new Android.Support.V7.App.AlertDialog.Builder(BaseActivity)
                .SetTitle(BaseActivity.GetText(Resource.String.imagenUpload))
                .SetView(image)
                .SetPositiveButton("OK", delegate
                {

                })
                .Create();

            try
            {
                // No crop, cache or thumbnail setting is applied here, so Glide's defaults hold.
                Glide.With(BaseActivity).Load(Fenrinia.Core.App.Instance.ImagesUploadFolder + url).Into(image);
                dialog.Show();
            }
            catch(System.Exception ex)
            {
                // Failures are pushed to the app's EventLog, and the dialog is not shown.
                Fenrinia.Core.App.Instance.EventLog.Push(ex.ToString());
            }

        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override int ItemCount => ImageUris.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var photoHolder = holder as PhotoViewHolder;
            // Thumbnail(0.3f) first shows a 30 percent copy until the full image arrives.
            Glide.With(BaseActivity).Load(Fenrinia.Core.App.Instance.ImagesUploadFolder + ImageUris[position]).Thumbnail(0.3f).DontTransform()
                .Into(photoHolder.ImageView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {


            return new PhotoViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Item_Warranty_Image_Container, parent, false), OnClick);
        }
    }
}
