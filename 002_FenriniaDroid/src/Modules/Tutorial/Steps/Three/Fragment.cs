/*
 * Shows tutorial step three. It inflates the common step layout TutorialStepsTwo, hides its
 * complete button through hideCompleteButton, and fills the tutorialContent text with the
 * stepForThree string from the owning activity's resources.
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

namespace Fenrinia.Droid.Modules.Tutorial.Steps.Three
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
            header.Text = resources.GetString(Resource.String.stepForThree);

            return view;
        }

        /// <summary>
        /// With Visibility set to Gone, the button takes no room in the layout. The given view is
        /// expected to contain btnComplete as an AppCompatButton.
        /// </summary>
        public void hideCompleteButton(View view)
        {
            view.FindViewById<AppCompatButton>(Resource.Id.btnComplete).Visibility = ViewStates.Gone;
        }
    }
}
