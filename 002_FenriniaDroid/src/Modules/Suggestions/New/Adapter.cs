/*
 * Keeps the local image URIs of a suggestion being written and shows them as cards. Tapping a card
 * opens a preview, and its close icon asks whether to remove it. AddImage appends and the delete
 * confirmation removes, each followed by a full redraw. The owning activity reads ImageUris when
 * it uploads.
 */
using System;
using System.Collections.Generic;

using Android.Support.V7.Widget;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Support.V4.Content;

using Fenrinia.Core;
using Com.Bumptech.Glide;
using Fa = Plugin.Iconize.Iconify;
using static Android.Widget.AdapterView;
using Com.Bumptech.Glide.Load.Engine;

namespace Fenrinia.Droid.Modules.Suggestions.New
{
    public class Adapter : RecyclerView.Adapter
    {
        BaseActivity BaseActivity;

        /// <summary>
        /// The setter is private but the list itself is shared: the activity reads it and ItemCount
        /// follows its length.
        /// </summary>
        public List<Android.Net.Uri> ImageUris { get; private set; }

        public Adapter(BaseActivity baseActivity)
        {
            ImageUris = new List<Android.Net.Uri>();
            BaseActivity = baseActivity;
        }

        /// <summary>
        /// Loads the local URI into a 600-pixel-wide, padded image view inside an alert. Any
        /// exception is written to the console, and if it comes before Show no dialog appears.
        /// </summary>
        private void OnClick(int position)
        {
            var imageUri = ImageUris[position];

            var imageView = new ImageView(this.BaseActivity);
            var layout = new LinearLayout.LayoutParams(600, LinearLayout.LayoutParams.WrapContent);

            imageView.SetPadding(16, 16, 16, 16);
            imageView.LayoutParameters = layout;

            var dialog = new AlertDialog.Builder(BaseActivity)
                .SetTitle(BaseActivity.GetText(Resource.String.titlePhotoPreview))
                .SetView(imageView)
                .SetPositiveButton("OK", (sender, e) =>
                {
                    return;
                })
                .Create();

            try
            {
                Glide.With(BaseActivity)
                    .Load(imageUri)
                    .CenterCrop()
                    .DiskCacheStrategy(DiskCacheStrategy.None)
                    .DontTransform()
                    .Into(imageView);

                dialog.Show();
            }
            catch (Exception e)
            {
                System.Console.WriteLine($"Error showing alert: {e.StackTrace}");
            }
        }

        /// <summary>
        /// The position is taken when the close icon is tapped. The image is removed only if yes is
        /// pressed, and no leaves the list unchanged.
        /// </summary>
        private void OnClickDelete(int position)
        {          
            var dialog = new AlertDialog.Builder(BaseActivity)
                .SetTitle(BaseActivity.GetText(Resource.String.titleRemoveImage))
                .SetMessage(BaseActivity.GetText(Resource.String.removeImage))
                .SetNegativeButton(BaseActivity.GetText(Resource.String.no), (sender, e) =>
                {
                    return;
                })
                .SetPositiveButton(BaseActivity.GetText(Resource.String.yes), (sender, e) =>
                {
                    ImageUris.RemoveAt(position);
                    // A full data-set change redraws every card, so the remaining cards rebind at
                    // their new positions.
                    this.NotifyDataSetChanged();
                })
                .Create();

            dialog.Show();
        }

        public void AddImage(Android.Net.Uri imageUri)
        {
            ImageUris.Add(imageUri);
            // The new image is appended at the end of the row.
            this.NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            // Every item reports id 0, so cards are told apart by position only.
            return 0;
        }

        public override int ItemCount
        {
            get { return ImageUris.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var photoHolder = holder as PhotoViewHolder;

            // Both caches are bypassed and a 30-percent thumbnail shows first, so each bind reads
            // the file again.
            Glide.With(BaseActivity)
                .Load(ImageUris[position])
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
                Inflate(Resource.Layout.SuggestionImageCardView, parent, false),
                OnClick, OnClickDelete);
        }
    }

    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }

        public PhotoViewHolder(View itemView, Action<int> imageClick, Action<int> imageDelete) : base(itemView)
        {
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.imagePhoto);

            var closeImage = itemView.FindViewById<ImageView>(Resource.Id.imageClose);

            itemView.Click += (sender, e) => imageClick(AdapterPosition);

            // Both taps read AdapterPosition at tap time, so after a removal a card reports its
            // new position.
            closeImage.Click += (sender, e) => imageDelete(AdapterPosition);
        }
    }
}
