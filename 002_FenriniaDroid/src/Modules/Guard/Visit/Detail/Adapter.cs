/*
 * Binds a suggestion's image names to a RecyclerView and opens a tapped image in a dialog. The
 * constructor copies the names into its own list, and each row's ImageView is filled by Glide from
 * the upload folder joined with the name. Each PhotoViewHolder forwards a tap on its row to
 * OnClick with the row's adapter position at that moment, and OnClick builds the dialog and loads
 * the same file into it.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Support.V7.App;
using Com.Bumptech.Glide;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Guard.Visit.Detail
{
    public class Adapter : RecyclerView.Adapter
    {
        BaseActivity BaseActivity;
        List<String> ImageUris;
        Domain.Suggestion Visit;
        public Adapter(BaseActivity baseActivity, Domain.Suggestion visit)
        {
            Visit = visit;
            // A copy of the names, so ItemCount and the positions used in OnBindViewHolder and
            // OnClick refer to the list as it was when the adapter was built.
            ImageUris = new List<string>(Visit.Images);


            this.BaseActivity = baseActivity;
        }

        void OnClick(int position)
        {
            var imageUri = ImageUris[position];

            ImageView image = new ImageView(BaseActivity);
            // 600 is a pixel width, since LayoutParams takes pixels; the height follows the loaded
            // image.
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(600, ViewGroup.LayoutParams.WrapContent);

            image.SetPadding(16, 16, 16, 16);
            image.LayoutParameters = layoutParams;
            var alert = new AlertDialog.Builder(BaseActivity)
            .SetTitle(BaseActivity.GetText(Resource.String.Image))
            .SetView(image)
            .SetPositiveButton("OK", (senderAlert, args) => { })
            .Create();

            try
            {
                // The path is plain string concatenation, so ImagesUploadFolder must end in
                // whatever separator the names need. With disk caching off, each open fetches the
                // file again. Any exception is only written to the console, and the dialog is then
                // not shown.
                Glide.With(BaseActivity).Load(App.Instance.ImagesUploadFolder + imageUri).CenterCrop().DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.None).DontTransform().Into(image);
                alert.Show();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error showing alert: " + ex.StackTrace);
            }
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override int ItemCount
        {
            get
            {
                return ImageUris.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var viewHolder = holder as PhotoViewHolder;

            // Rows skip both the memory and disk caches, and show a 0.3-scale thumbnail first
            // while the full image loads.
            Glide.With(BaseActivity).Load(App.Instance.ImagesUploadFolder + ImageUris[position])
            .CenterCrop()
            .DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.None)
            .SkipMemoryCache(true)
            .Thumbnail(0.3f)
            .DontTransform()
            .Into(viewHolder.ImageView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new PhotoViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.GuardVisitDetailVisitImage, parent, false), OnClick);
        }
    }

    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }

        public PhotoViewHolder(View itemView, Action<int> imageClick) : base(itemView)
        {
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);

            // AdapterPosition is read at tap time instead of being stored at creation, so a holder
            // reused for another row reports that row's index.
            itemView.Click += (sender, e) => imageClick(base.AdapterPosition);
        }
    }
}
