/*
 * Backs a list of menu sections given by the caller. Each row shows the section's icon key and
 * name from panel_item, and a row's id is its section's MenuItemId, so a click handler's id
 * argument names the section.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace Fenrinia.Droid.Modules.Panel
{
    /// <summary>
    /// One row per section: its icon and its name.
    /// </summary>
    public class Adapter : BaseAdapter<Fenrinia.Core.MenuItem>
    {
        private BaseActivity BaseActivity;

        private List<Fenrinia.Core.MenuItem> Sections;

        public Adapter(BaseActivity baseActivity, List<Fenrinia.Core.MenuItem> sections)
        {
            BaseActivity = baseActivity;
            // The caller's list is held by reference, so changes to it show after
            // NotifyDataSetChanged.
            Sections = sections;
        }

        public override int Count
        {
            get
            {
                return Sections.Count;
            }
        }

        public override Fenrinia.Core.MenuItem this[int position]
        {
            get
            {
                return Sections[position];
            }
        }

        public override long GetItemId(int position)
        {
            // Ids come from the sections, not positions, so two sections with the same MenuItemId
            // give the same id.
            return Sections[position].MenuItemId;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled row is reused, and both texts are set on every call so none of its old
            // values remain.
            if (view == null)
            {
                view = BaseActivity.LayoutInflater.Inflate(Resource.Layout.panel_item, null);
            }

            view.FindViewById<Plugin.Iconize.Droid.Controls.IconTextView>(Resource.Id.panel_item_icon).Text = Sections[position].Icon;
            view.FindViewById<TextView>(Resource.Id.panel_item_name).Text = Sections[position].Name;

            return view;
        }
    }
}
