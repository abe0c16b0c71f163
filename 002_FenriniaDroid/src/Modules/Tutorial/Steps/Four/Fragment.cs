/*
 * Shows tutorial step four. It inflates the shared TutorialStepsTwo layout, hides its complete
 * button, and puts the stepForFour string, read through the owning activity's Resources, into the
 * tutorialContent text view.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Com.Bumptech.Glide;

using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Tutorial.Steps.Four
{
    public class Fragment : BaseFragment
    {
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TutorialStepsTwo, container, false);
            hideCompleteButton(view);

            var header = view.FindViewById<TextView>(Resource.Id.tutorialContent);
            var resources = BaseActivity.Resources;
            header.Text = resources.GetString(Resource.String.stepForFour);

            return view;
        }

        /// <summary>
        /// Gone removes the button from layout entirely, so the space it took collapses. The lookup
        /// expects btnComplete to be an AppCompatButton inside the given view.
        /// </summary>
        public void hideCompleteButton(View view)
        {
            view.FindViewById<AppCompatButton>(Resource.Id.btnComplete).Visibility = ViewStates.Gone;
        }
    }
}
