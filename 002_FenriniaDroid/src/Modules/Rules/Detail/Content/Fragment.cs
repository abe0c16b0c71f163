/*
 * Fills the rule's content page from the Regulation held by the hosting Rules Detail.Activity. The
 * HTML body becomes plain text, and the creation and update dates go into their format strings as
 * day/full month name/year in the app's culture.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using HtmlAgilityPack;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Rules.Detail.Content
{
    /// <summary>
    /// The rule's body as plain text and its dates.
    /// </summary>
    public class Fragment : BaseFragment
    {
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.RulesDetailContent, container, false);
            // The cast needs the host to be Rules Detail.Activity, which sets Regulation before it
            // builds its pager.
            var regulation = ((Detail.Activity)BaseActivity).Regulation;

            var body = new HtmlDocument();
            // A null body is loaded as empty HTML, which gives empty text.
            body.LoadHtml(regulation.Body ?? string.Empty);
            view.FindViewById<TextView>(Resource.Id.rulesDetail_body).Text = HtmlEntity.DeEntitize(body.DocumentNode.InnerText);

            view.FindViewById<TextView>(Resource.Id.rulesDetail_created).Text = string.Format(GetText(Resource.String.rules_created), regulation.CreationDate.ToString("dd/MMMM/yyyy", App.Instance.Culture));
            view.FindViewById<TextView>(Resource.Id.rulesDetail_updated).Text = string.Format(GetText(Resource.String.rules_updated), regulation.LastUpdateDate.ToString("dd/MMMM/yyyy", App.Instance.Culture));

            return view;
        }
    }
}
