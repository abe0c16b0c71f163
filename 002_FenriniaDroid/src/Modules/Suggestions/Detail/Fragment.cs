/*
 * Shows the photos of one existing suggestion as a row of cards and opens a larger preview when a
 * card is tapped. The adapter copies the suggestion's image names when it is built. It forms each
 * image address from the upload folder plus that name and loads it through Glide. The view holder
 * passes its current position back to the adapter's click method.
 */
using Android.Graphics;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using System;
using System.Collections.Generic;
using Fenrinia.Core;
using Fenrinia.Modules.Suggestions;
using static Android.Widget.AdapterView;
using Fa = Plugin.Iconize.Iconify;
using HtmlAgilityPack;
using Resource = Fenrinia.Droid.Resource;
using Com.Bumptech.Glide.Load.Engine;

namespace Fenrinia.Droid.Modules.Suggestions.Detail
{
    public class Adapter : RecyclerView.Adapter
    {
        BaseActivity BaseActivity;
        List<string> ImageUris;
        Domain.Suggestion Suggestion;

        /// <summary>
        /// The image names are copied once here, so later changes to the suggestion's Images do not
        /// reach the adapter.
        /// </summary>
        public Adapter(BaseActivity baseActivity, Domain.Suggestion suggestion)
        {
            Suggestion = suggestion;
            ImageUris = new List<string>(Suggestion.Images);
            BaseActivity = baseActivity;
        }

        /// <summary>
        /// Builds a 600-pixel-wide image view with 16-pixel padding and puts it in an alert dialog.
        /// It then starts the Glide load into that view and shows the dialog.
        /// </summary>
        private void OnClick(int position)
        {
            var imageFile = ImageUris[position];

            var imageView = new ImageView(BaseActivity);
            var layout = new LinearLayout.LayoutParams(600, LinearLayout.LayoutParams.WrapContent);

            imageView.SetPadding(16, 16, 16, 16);
            imageView.LayoutParameters = layout;

            var dialog = new AlertDialog.Builder(BaseActivity)
                .SetTitle(BaseActivity.GetText(Resource.String.titlePreview))
                .SetView(imageView)
                .SetPositiveButton("OK", (sender, e) =>
                {
                    return;
                })
                .Create();

            // Any exception from starting the load or showing the dialog is written to the console
            // with its stack trace. If the failure comes before Show, no dialog appears.
            try
            {
                Glide.With(BaseActivity)
                    .Load(App.Instance.ImagesUploadFolder + imageFile)
                    .CenterCrop()
                    .DiskCacheStrategy(DiskCacheStrategy.None)
                    .DontTransform()
                    .Into(imageView);
                
                dialog.Show();
            }
            catch (Exception e)
            {
                Console.WriteLine( $"Error showing alert: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Every item reports id 0, so rows are told apart by position only.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override int ItemCount
        {
            get { return ImageUris.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var photoHolder = holder as PhotoViewHolder;

            // Each bind fetches the image again because both the memory and disk caches are
            // bypassed. A thumbnail at 30 percent of full size shows while the full image loads.
            // Plain concatenation adds no separator between the folder and the file name.
            Glide.With(BaseActivity)
                .Load(App.Instance.ImagesUploadFolder + ImageUris[position])
                .CenterCrop()
                .DiskCacheStrategy(DiskCacheStrategy.None)
                .SkipMemoryCache(true)
                .Thumbnail(0.3f)
                .DontTransform()
                .Into(photoHolder.ImageView);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new PhotoViewHolder(LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.SuggestionDetailImageCardView, parent, false),
                OnClick);
        }
    }

    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }

        public PhotoViewHolder(View itemView, Action<int> imageClick) : base(itemView)
        {
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.imagePhoto);
            // AdapterPosition is read when the tap happens, not when the holder is built, so a
            // recycled holder reports the row it currently shows.
            itemView.Click += (sender, e) => imageClick(AdapterPosition);
        }
    }
}
