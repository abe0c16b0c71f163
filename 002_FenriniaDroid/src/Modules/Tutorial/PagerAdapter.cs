/*
 * Feeds the tutorial pager with six fragments, created once in the constructor in step order from
 * One to Six. Count is the list size. GetItem returns the same stored instance for a position each
 * time. GetTabView reads a tab's custom view from the TabLayout it was given.
 */
namespace Fenrinia.Droid.Modules.Tutorial
{
	using Android.Support.V13.App;
	using Android.App;
	using Android.Runtime;
	using Android.Views;
    using System;
    using Fenrinia.Droid.Modules;
    using System.Collections.Generic;
    using Android.Support.Design.Widget;

    public class PagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// The list order is the page order; index 0 is step One.
        /// </summary>
        List<BaseFragment> Fragments;
        BaseActivity BaseActivity;
        TabLayout TabLayout;

        public PagerAdapter(BaseActivity baseActivity, FragmentManager fragmentManager, TabLayout tabLayout) : base(fragmentManager)
        {
            TabLayout = tabLayout;
            BaseActivity = baseActivity;
            Fragments = new List<BaseFragment>()
            {
                new Steps.One.Fragment(BaseActivity),
                new Steps.Two.Fragment(BaseActivity),
                new Steps.Three.Fragment(BaseActivity),
                new Steps.Four.Fragment(BaseActivity),
                new Steps.Five.Fragment(BaseActivity),
                new Steps.Six.Fragment(BaseActivity)
            };

        }

        /// <summary>
        /// This constructor is what the Android runtime uses when it wraps an existing Java object;
        /// it does not build the fragment list.
        /// </summary>
        public PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public View GetTabView(int position)
        {
            // The position must match an existing tab, because GetTabAt is dereferenced directly.
            return TabLayout.GetTabAt(position).CustomView;
        }
        public override int Count
        {
            get
            {
                return Fragments.Count;
            }
        }

        public override global::Android.App.Fragment GetItem(int position)
        {
            // Index i maps straight to list entry i; no new fragment is created per call.
            return Fragments[position];
        }
    }
}
