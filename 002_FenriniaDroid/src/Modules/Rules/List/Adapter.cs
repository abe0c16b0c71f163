/*
 * Backs the rules list with a copy of the app's regulations sorted by title, which is rebuilt by
 * UpdateData. A tapped row opens the detail activity, with the row's RegulationId passed as the
 * "Id" extra. A row view is inflated only when the list has none to reuse, and each row shows only
 * its title.
 */
using Android.Content;
using Android.Net;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using Fenrinia.Droid.Core;
using Fenrinia.Droid.Modules.Rules.Detail;

namespace Fenrinia.Droid.Modules.Rules.List
{
	public class Adapter : BaseAdapter<Domain.Regulation>
	{
		BaseFragment Fragment;
		List<Domain.Regulation> Data;

		public Adapter(BaseFragment fragment)
		{
			this.Fragment = fragment;
			// ToList takes a snapshot, so later changes to the data bag appear only after
			// UpdateData.
			this.Data = App.Instance.DataBag.Regulations.OrderBy(x => x.Title).ToList();
		}
		public void UpdateData()
		{
			this.Data = App.Instance.DataBag.Regulations.OrderBy(x => x.Title).ToList();
			NotifyDataSetChanged();
		}
		public void RegulationRow_Click(object sender, AdapterView.ItemClickEventArgs e)
		{
			// e.Position indexes the sorted copy, so the rows must have been drawn from this same
			// list.
			var item = this.Data[e.Position];
			var intent = new Intent(Fragment.BaseActivity, typeof(Detail.Activity));
			intent.PutExtra("Id", item.RegulationId);
			this.Fragment.BaseActivity.StartActivity(intent);
		}
		public override long GetItemId(int position)
		{
			return 0;
		}
		public override int Count
		{
			get { return Data.Count; }
		}
		public override Domain.Regulation this[int position]
		{
			get { return this.Data[position]; }
		}
		public override Java.Lang.Object GetItem(int position)
		{
			return base.GetItem(position);
		}
		public override View GetView(int position, View view, ViewGroup parent)
		{
			// A non-null view is a recycled row, so only its title text is rewritten.
			if (view == null)
			{
				view = this.Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.RulesListItem, null);
			}
			var item = this.Data[position];
			view.FindViewById<TextView>(Resource.Id.rowRegulation_textViewTitle).Text = item.Title;
			return view;
		}
	}
}
