/*
 * Shows tutorial step one. It inflates the common step layout TutorialStepsTwo, hides its complete
 * button with hideCompleteButton, and sets the tutorialContent text to the stepForOne string taken
 * from the owning activity's resources.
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

using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Tutorial.Steps.One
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
            header.Text = resources.GetString(Resource.String.stepForOne);

            return view;
        }

        /// <summary>
        /// Setting Visibility to Gone frees the button's space in the layout. The given view has to
        /// hold btnComplete as an AppCompatButton.
        /// </summary>
        public void hideCompleteButton(View view)
        {
            view.FindViewById<AppCompatButton>(Resource.Id.btnComplete).Visibility = ViewStates.Gone;
        }
    }
}
