/*
 * Holds the photo view of one image row and forwards row clicks to the adapter callback with the
 * row position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Fenrinia.Droid.Modules.Warranties.Detail
{
    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }

        public PhotoViewHolder(View itemView, Action<int> imageClick) : base(itemView)
        {
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.Photo);
            // AdapterPosition is read when the click happens, not when the holder is created, so a
            // reused holder reports its current row.
            itemView.Click += (sender, e) => imageClick(AdapterPosition);
        }
    }
}
