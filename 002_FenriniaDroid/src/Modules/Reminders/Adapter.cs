/*
 * Supplies reminder rows to a ListView from the app-wide DataBag's ResidentAlerts, kept in its own
 * copy in Data. The constructor sorts that copy by Title. UpdateData re-reads the DataBag newest
 * CreationDate first and asks the list to redraw; the owning Fragment calls it on resume and after
 * a sync. Row clicks open the Get activity with the alert's id as the "Id" extra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Plugin.Iconize.Droid.Controls;
using Refractored.Controls;
using Android.Webkit;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Util;
using HtmlAgilityPack;
using Domain;
using Java.Lang;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Reminders
{
    public class Adapter : BaseAdapter<ResidentAlert>
    {     
		BaseFragment Fragment;
		List<ResidentAlert> Data;
        public Adapter(BaseFragment fragment)
        {
			Fragment = fragment;
			// Data is a snapshot, so DataBag changes made later appear only after UpdateData runs.
			Data = App.Instance.DataBag.ResidentAlerts.OrderBy(x => x.Title).ToList();
		}
		public void UpdateData()
		{
            Data = App.Instance.DataBag.ResidentAlerts.OrderByDescending(x => x.CreationDate).ToList();
			NotifyDataSetChanged();
		}

		public void ReminderRow_Click(object sender, AdapterView.ItemClickEventArgs e)
		{

			// e.Position indexes Data, so Data must be the same list the ListView is drawing,
			// which NotifyDataSetChanged in UpdateData keeps true.
			var reminder = Data[e.Position];

            Intent otherActivity = new Intent(Fragment.BaseActivity, typeof(Get.Activity));
			otherActivity.PutExtra("Id", reminder.ResidentAlertId);
			Fragment.BaseActivity.StartActivity(otherActivity);

		}

        public override long GetItemId(int position)
        {
			// Row ids are the alerts' ResidentAlertId, not their positions, so item ids stay the
			// same when the order changes.
			return Data[position].ResidentAlertId;
        }

        public override int Count
        {
            get
            {
                return Data.Count;
            }
        }

        public override ResidentAlert this[int position]
        {
            get
            {
                return Data[position];
            }
        }


        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }


        public override View GetView(int position, View view, ViewGroup parent)
        {
            if (view == null)
            {
				// A row is inflated only when the ListView has no recycled view. A reused view has
				// both of its text fields overwritten below, so no earlier row's text remains.
				view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.row_detail, null);

			}
			
			//Obtenemos la data a mostrar
			var item = Data[position];
			
			//Mostramos la Descripción de la notificación en un formato correcto
			var itemDescriptionView = view.FindViewById<TextView>(Resource.Id.value);
			// The title may hold HTML. Parsing it and taking InnerText drops the tags, and
			// DeEntitize turns entities such as &amp; back into characters. A null title becomes
			// empty text.
			HtmlDocument itemDescriptionHtml = new HtmlDocument();
			itemDescriptionHtml.LoadHtml(item.Title != null ? item.Title : string.Empty);
			string itemDescriptionHtmlChanged = HtmlEntity.DeEntitize(itemDescriptionHtml.DocumentNode.InnerText);
			itemDescriptionView.Text = itemDescriptionHtmlChanged;
			// The date is drawn with a two-digit day, the full month name in
			// App.Instance.Culture's language, the year and 24-hour time, separated by " - ".
			view.FindViewById<TextView>(Resource.Id.DateTextView).Text = item.ScheduleDate.ToString("dd - MMMM - yyyy HH:mm", App.Instance.Culture);

            return view;

        }


    }
}
