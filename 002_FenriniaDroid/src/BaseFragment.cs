using Android.Widget;

namespace Fenrinia.Droid
{
    /// <summary>
    /// Base of every fragment; it keeps the screen that hosts it.
    /// </summary>
    public class BaseFragment : Android.App.Fragment
    {
        public BaseActivity BaseActivity { get; private set; }

        public Android.Net.Uri FileUri { get; set; }

        public BaseFragment(BaseActivity baseActivity)
        {
            BaseActivity = baseActivity;
        }

        public void ShowAlert(string title, string message, string button)
        {
            BaseActivity.ShowAlert(title, message, button);
        }

        /// <summary>
        /// Disables the button while its request runs, so it is not sent twice.
        /// </summary>
        public void LoadingButton(Button button)
        {
            button.Enabled = false;
            button.Text = GetText(Resource.String.Base_Loading);
        }

        public void UnloadingButton(Button button, string text)
        {
            button.Enabled = true;
            button.Text = text;
        }
    }
}
