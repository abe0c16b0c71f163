/*
 * Shows tutorial step five. It inflates the shared step layout TutorialStepsTwo, hides that
 * layout's complete button through hideCompleteButton, and fills the tutorialContent text with the
 * stepForFive string from the owning activity's resources.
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

namespace Fenrinia.Droid.Modules.Tutorial.Steps.Five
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
            header.Text = resources.GetString(Resource.String.stepForFive);

            return view;
        }

        /// <summary>
        /// Sets Visibility to Gone, so the button takes no space in the layout instead of only
        /// turning invisible. The view must contain btnComplete as an AppCompatButton.
        /// </summary>
        public void hideCompleteButton(View view)
        {
            view.FindViewById<AppCompatButton>(Resource.Id.btnComplete).Visibility = ViewStates.Gone;
        }
    }
}
