/*
 * Inflates the TutorialStepsTwo layout, hides its complete button, and sets the tutorialContent
 * text to the stepForTwo string, read through the owning activity's resources.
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

namespace Fenrinia.Droid.Modules.Tutorial.Steps.Two
{
    /// <summary>
    /// First tutorial-step page after step one; only the header text differs from the other step
    /// fragments, which share one layout.
    /// </summary>
    public class Fragment : BaseFragment
    {
        /// <summary>
        /// Hands the activity to the base fragment, whose BaseActivity property supplies the
        /// Resources used for the header text.
        /// </summary>
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TutorialStepsTwo, container, false);

            hideCompleteButton(view);

            var header = view.FindViewById<TextView>(Resource.Id.tutorialContent);
            var resources = BaseActivity.Resources;
            header.Text = resources.GetString(Resource.String.stepForTwo);

            return view;
        }

        /// <summary>
        /// Gone removes the button from layout, so it leaves no empty space. The view must contain
        /// btnComplete as an AppCompatButton.
        /// </summary>
        public void hideCompleteButton(View view)
        {
            view.FindViewById<AppCompatButton>(Resource.Id.btnComplete).Visibility = ViewStates.Gone;
        }
    }
}
