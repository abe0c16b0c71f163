/*
 * Backs the horizontal image strip of the warranty detail screen. Each image path is appended to
 * ImagesUploadFolder and loaded with Glide. A tap, reported by PhotoViewHolder, opens a dialog
 * with a larger copy of the image.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Fenrinia.Core;
using Object = Java.Lang.Object;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using System.Collections.Generic;
using Domain;

namespace Fenrinia.Droid.Modules.Warranties.Detail
{
    public class Adapter : RecyclerView.Adapter
    {
        private BaseActivity BaseActivity { get; set; }
        public List<string> ImageUris { get; private set; }
        private Domain.Warranty Warranty;

        public Adapter(BaseActivity baseActivity, Domain.Warranty warranty)
        {
            Warranty = warranty;
            // Takes a copy of the warranty's images, so later changes to warranty.Images do not
            // reach this adapter.
            ImageUris = new System.Collections.Generic.List<string>(warranty.Images);
            this.BaseActivity = baseActivity;
        }

        /// <summary>
        /// Builds an image 600 pixels wide with 16-pixel padding inside a dialog. The dialog's OK
        /// button only closes it.
        /// </summary>
        private void OnClick(int position)
        {
            var url = ImageUris[position];

            var image = new ImageView(BaseActivity);
            var layoutParams = new LinearLayout.LayoutParams(600, LinearLayout.LayoutParams.WrapContent);
            image.SetPadding(16, 16, 16, 16);
            image.LayoutParameters = layoutParams;
            var dialog = new Android.Support.V7.App.AlertDialog.Builder(BaseActivity)
                .SetTitle(BaseActivity.GetText(Resource.String.imagenUpload))
                .SetView(image)
                .SetPositiveButton("OK", delegate
                {

                })
                .Create();

            // Errors from starting the load or showing the dialog are written to the console as
            // the stack trace only. No dialog appears in that case.
            try
            {
                // DiskCacheStrategy.None keeps these images out of Glide's disk cache, and
                // CenterCrop fills the 600-pixel width.
                Glide.With(BaseActivity).Load(Fenrinia.Core.App.Instance.ImagesUploadFolder + url).CenterCrop().DiskCacheStrategy(DiskCacheStrategy.None).DontTransform().Into(image);
                dialog.Show();
            }
            catch(System.Exception ex)
            {
                System.Console.WriteLine("Error showing alert: " + ex.StackTrace);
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
            // Thumbnail(0.3f) first shows a copy at 30 percent of full size and replaces it when
            // the full image arrives.
            Glide.With(BaseActivity).Load(Fenrinia.Core.App.Instance.ImagesUploadFolder + ImageUris[position]).CenterCrop().DiskCacheStrategy(DiskCacheStrategy.None)
                .Thumbnail(0.3f).DontTransform()
                .Into(photoHolder.ImageView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {


            // OnClick is handed to each holder, which calls it with the row position.
            return new PhotoViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Item_Warranty_Image_Container, parent, false), OnClick);
        }
    }
}
