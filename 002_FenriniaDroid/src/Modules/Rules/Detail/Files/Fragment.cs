/*
 * Lists the current rule's attachments by description and hands a tapped one to whatever app can
 * view its URI. The host's Regulation id filters the app-wide attachment list, and the row's Code
 * placed after the upload folder forms the URI.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Rules.Detail.Files
{
    /// <summary>
    /// The rule's attachments by name; a tap opens the file outside the app.
    /// </summary>
    public class Fragment : BaseFragment
    {
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.RulesDetailFiles, container, false);
            var regulationId = ((Detail.Activity)BaseActivity).Regulation.RegulationId;
            // The list is materialized once, so a row's position indexes the same attachment in
            // the tap handler.
            var files = App.Instance.DataBag.Attachments.Where(x => x.RegulationId == regulationId).ToList();

            var listView = view.FindViewById<ListView>(Resource.Id.rulesDetail_files);
            listView.EmptyView = BaseActivity.GetEmptyView(view, "{fa-file-o}", Resource.String.textEmptyFiles);
            listView.Adapter = new ArrayAdapter<string>(BaseActivity, Android.Resource.Layout.SimpleListItem1, files.Select(x => x.Description).ToList());
            listView.ItemClick += (sender, e) =>
            {
                // Folder and code are joined as they are, with no separator added: folder "up/"
                // and code "a.pdf" give "up/a.pdf".
                var uri = Android.Net.Uri.Parse(App.Instance.AttachmentUploadFolder + files[e.Position].Code);
                BaseActivity.StartActivity(new Intent(Intent.ActionView, uri));
            };

            return view;
        }
    }
}
