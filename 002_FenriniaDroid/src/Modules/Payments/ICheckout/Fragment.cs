using Android.OS;
using Android.Views;
using Android.Webkit;
using Fenrinia.Core.Cytelix;

namespace Fenrinia.Droid.Modules.Payments.ICheckout
{
    /// <summary>
    /// The bank's 3-D Secure step once the gateway takes the card: its form, sent on loading into
    /// the page's iframe that the form targets.
    /// </summary>
    public class Fragment : BaseFragment
    {
        private JsonResultModel Response;

        public Fragment(BaseActivity baseActivity, JsonResultModel response) : base(baseActivity)
        {
            Response = response;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.secure3d, container, false);
            WebView webView = view.FindViewById<WebView>(Resource.Id.secure3d_webView);

            webView.Settings.JavaScriptEnabled = true;
            webView.LoadData("<html><body onload=\"document.getElementById('TheForm').submit();\">"
                + Response.Secure3DModel.GetFormHTML()
                + "<iframe name='TheIFrame' width='100%' height='100%' frameborder='0'></iframe></body></html>", "text/html", "UTF-8");

            return view;
        }
    }
}
