/*
 * Supplies the two pages of a rule's detail view, content first and files second, to a view pager,
 * and labels the matching tabs. The constructor builds Fragments and Titles in the same order, so
 * index 0 pairs the description title with the content page and index 1 pairs the loaded-files
 * title with the files page.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Rules.Detail.Content;

namespace Fenrinia.Droid.Modules.Rules.Detail
{
	public class PagerAdapter : Android.Support.V13.App.FragmentPagerAdapter
	{
		List<BaseFragment> Fragments;
		BaseActivity BaseActivity;
		TabLayout TabLayout;
		List<string> Titles;

		public PagerAdapter(BaseActivity baseActivity, Android.App.FragmentManager fragmentManager, Android.Support.Design.Widget.TabLayout tabLayout) : base(fragmentManager)
		{
			this.TabLayout = tabLayout;   
			
			this.BaseActivity = baseActivity;
			this.Fragments = new List<BaseFragment>
			{
				new Fenrinia.Droid.Modules.Rules.Detail.Content.Fragment(this.BaseActivity),
				new Fenrinia.Droid.Modules.Rules.Detail.Files.Fragment(this.BaseActivity)
			};
			this.Titles = new List<string> {
				this.BaseActivity.GetText(Resource.String.textDescription),
				this.BaseActivity.GetText(Resource.String.textLoadedFiles)
			};
		}

		/// <summary>
		/// The runtime uses this constructor to wrap an existing Java object; it sets none of the
		/// fields, so they stay null.
		/// </summary>
		public PagerAdapter(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// The tab layout must already have a tab at position: GetTabAt returns null otherwise, and
		/// SetText would then throw.
		/// </summary>
		public Android.Views.View GetTabView(int position)
		{
			var tab = TabLayout.GetTabAt(position);
			tab.SetText(Titles[position]);
			return tab.CustomView;
		}

		public override int Count => Fragments.Count;

		public override Android.App.Fragment GetItem(int position)
		{
			return Fragments[position];
		}
	}
}
