/*
 * Shows the suggestion list screen. It sets the layout and toolbar, places the list fragment, and
 * opens the new-suggestion screen from the floating button. The toolbar's up arrow ends the
 * screen.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Suggestions
{
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SuggestionList);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.titleSuggestions);

            var fab = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fab);
            // Each tap starts a fresh New.Activity with the integer extra "Initial Tab" set to 1,
            // and this screen stays beneath it on the back stack.
            fab.Click += delegate
            {
                var intent = new Intent(this, typeof(New.Activity));
                intent.PutExtra("Initial Tab", 1);
                StartActivity(intent);
            };

            ShowFragment(new List.Fragment(this));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the toolbar's home arrow is handled here and any other item goes to the base
            // handler. Returning true marks the home tap as consumed.
            if (item.ItemId != Android.Resource.Id.Home)
            {
                return base.OnOptionsItemSelected(item);
            }
            Finish();
            return true;
        }
    }
}
