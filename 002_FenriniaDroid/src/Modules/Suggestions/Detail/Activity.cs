/*
 * Shows one suggestion in full, looked up in the data bag by the int "Id" extra, which is 0 when
 * the extra is missing. OnCreate fills each field and hides the layout of any empty one: the final
 * comment, the comment and the description. It also hides the limit date unless the status allows
 * it, and a folio of 0 shows the empty-text string. A horizontal recycler lists the suggestion's
 * files through Adapter, and a text view appears when there are none. The up arrow closes the
 * activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using HtmlAgilityPack;
using System;
using System.Runtime.CompilerServices;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Suggestions.Detail
{
	[Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class Activity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.SuggestionsDetailActivity);
			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			var id = Intent.GetIntExtra("Id", 0);
			// Every later line reads Suggestion, so the lookup must come before any view is
			// filled.
			this.Suggestion = App.Instance.DataBag.Suggestions.GetById(id);

			this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SupportActionBar.Title = GetText(Resource.String.suggestions);

			// Computed here but written to the view only at the end of OnCreate.
			var textCreate = string.Format(App.Instance.Culture, Suggestion.CreationDate.ToShortDateString());
			var textFolio = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewFolio);
			var textFolioComment = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewComment);
			var layoutComment = this.FindViewById<LinearLayout>(Resource.Id.suggestionDetail_linearLayoutComment);
			var textDescription = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewDescription);
			var layoutDescription = this.FindViewById<LinearLayout>(Resource.Id.suggestionDetail_linearLayoutDescription);
			var layoutLimitReviewDate = this.FindViewById<LinearLayout>(Resource.Id.suggestionDetail_linearLayoutLimitReviewDate);
			var textLimitReviewDate = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewLimitReviewDate);
			var layoutFinalComment = this.FindViewById<LinearLayout>(Resource.Id.suggestionDetail_layoutFinalComment);
			var textFinalComment = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewEndComment);
			var layoutDates = this.FindViewById<LinearLayout>(Resource.Id.suggestionDetail_layoutDates);
			var textStatus = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewStatus);

			// IsNullOrWhiteSpace hides the section for null, empty or blank text such as "  ".
			if (string.IsNullOrWhiteSpace(Suggestion.EndComment))
			{
				layoutFinalComment.Visibility = ViewStates.Gone;
			}
			else
			{
				textFinalComment.Text = Suggestion.EndComment;
			}

			textStatus.Text = Suggestion.GetStatusText();

			// A folio of 0 is shown as the empty placeholder string; for example 0 shows textEmpty
			// while 1523 shows "1523".
			if (Suggestion.Folio == 0)
			{
				textFolio.Text = this.GetString(Resource.String.textEmpty);
			}
			else
			{
				textFolio.Text = Suggestion.Folio.ToString();
			}

			// The same whitespace rule as the final comment applies here.
			if (string.IsNullOrWhiteSpace(Suggestion.Comment))
			{
				layoutComment.Visibility = ViewStates.Gone;
			}
			else
			{
				textFolioComment.Text = Suggestion.Comment.ToString();
			}
			// Description holds HTML; tags are dropped via InnerText and entities such as &amp;
			// are turned back into characters, so "<p>A &amp; B</p>" shows as "A & B".
			if (!string.IsNullOrEmpty(Suggestion.Description))
			{
				// Unlike the other text checks this uses IsNullOrEmpty, so a description of only
				// whitespace keeps its section visible and shows it blank.
				HtmlDocument doc = new HtmlDocument();
				doc.LoadHtml(Suggestion.Description ?? string.Empty);
				var text = HtmlAgilityPack.HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
				textDescription.Text = text;
			}
			else
			{
				layoutDescription.Visibility = ViewStates.Gone;
			}
			// The limit review date is shown only when it has a value and the status is Finished or
			// InProcess; any other status hides it even if a date exists.
			if (Suggestion.LimitDate.HasValue && (Suggestion.Status == Domain.SuggestionStatusTypes.Finished || Suggestion.Status == Domain.SuggestionStatusTypes.InProcess))
			{
				// Uses the same short-date formatting as the creation date.
				var textLimit = string.Format(App.Instance.Culture, Suggestion.LimitDate.Value.ToShortDateString());
				textLimitReviewDate.Text = textLimit;
			}
			else
			{
				layoutLimitReviewDate.Visibility = ViewStates.Gone;
			}

			// The recycler lies horizontally, so the files scroll sideways in a single row.
			var recycler = FindViewById<Fenrinia.Droid.Core.RecyclerView>(Resource.Id.suggestionDetail_recyclerView);
			var manager = new LinearLayoutManager(this);
			manager.Orientation = LinearLayoutManager.Horizontal;
			recycler.SetLayoutManager(manager);
			recycler.HorizontalScrollBarEnabled = true;
			// The adapter receives the whole suggestion rather than a list of files.
			this.Adapter = new Adapter(this, Suggestion);
			var emptyView = this.FindViewById<TextView>(Resource.Id.suggestionDetail_textViewFiles);
			emptyView.Text = GetText(Resource.String.textEmptyFiles);
			// The text view set as the empty view shows the no-files text when the adapter has no
			// items.
			recycler.SetEmptyView(emptyView);
			recycler.SetAdapter(this.Adapter);

			// The reminder-date view receives the creation date.
			var textView = FindViewById<TextView>(Resource.Id.suggestionDetail_textViewReminderDate);
			textView.Text = textCreate;
			textView.HorizontalScrollBarEnabled = false;
			textView.VerticalScrollBarEnabled = false;
		}

		/// <summary>
		/// Set in OnCreate and null before it runs.
		/// </summary>
		public Adapter Adapter { get; set; }

		/// <summary>
		/// Loaded once in OnCreate and not reloaded while the activity is alive.
		/// </summary>
		private Domain.Suggestion Suggestion;

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Finish closes this screen and returns to the previous one in the task; it does
				// not navigate to a declared parent.
				case Android.Resource.Id.Home:
				{
					Finish();
					return true;
				}
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
