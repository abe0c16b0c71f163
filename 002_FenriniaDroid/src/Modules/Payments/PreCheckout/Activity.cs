/*
 * Android checkout screen that, each time it resumes, reads a "Type" extra from its launching
 * intent and builds a checkout fragment from the items that intent names. Fees, charges and
 * payment items come from looking up each id in the "Selection" int array, while an event area
 * comes from the "Id" and "ReservationDate" extras. Unknown types, and empty fee or payment-item
 * selections, send the user to the Panel activity instead. A dialog is shown while the dispatch
 * runs.
 */
namespace Fenrinia.Droid.Modules.Payments.PreCheckout
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Fenrinia.Droid.Modules.Panel;
	using Fenrinia.Core;
	using Domain;

	using Android.OS;
	using Android.App;
	using Fenrinia.Droid;
	using Android.Views;
	using Android.Widget;
	using Android.Content.PM;
	using Android.Support.V7.App;
	using Newtonsoft.Json;
	using Plugin.Iconize;
	using Android.Support.V7.Widget;
	using Android.Content;

	[Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class Activity : BaseActivity
	{
		#region Pivate Methods

		private void CreatePaymentItemsCheckout()
		{
			var selection = this.Intent.GetIntArrayExtra("Selection");

			List<SelectionEntity> selectedEntities = new List<SelectionEntity>();

            var selectionOfFees = new PeriodItemSelection();
            // Called before the loop below reads Items from this selection.
            selectionOfFees.ShowFutureFees();

			foreach(int id in selection)
			{
				// Matching is on Entity.EntityId, and if several items share an id, FirstOrDefault
				// takes the first.
				var currentEntity = selectionOfFees.Items.Where(x => x.Entity.EntityId  == id).FirstOrDefault();

				if(currentEntity == null)
				{
					// One unmatched id aborts the whole checkout rather than being skipped.
					throw new DomainException();
				}

				selectedEntities.Add(currentEntity);
			}

			// Reached only when the selection array is empty, because any unmatched id has already
			// thrown.
			if(selectedEntities.Count == 0)
			{
				var homeIntent = new Intent(this, typeof(Panel.Activity));
				// ClearTask together with NewTask leaves Panel as the only activity in the task,
				// so Back cannot return to this checkout.
				homeIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
				StartActivity(homeIntent);

				return;
			}

			this.ShowFragment(new Fragment(this, selectedEntities));
		}

		private void CreateFeesCheckout()
		{
			var selection = this.Intent.GetIntArrayExtra("Selection");

			List<Fee> fees = new List<Fee>();

			foreach(int id in selection)
			{
				var currentFee = App.Instance.DataBag.Fees.GetById(id);

				if(currentFee == null)
				{
					throw new DomainException();
				}

				fees.Add(currentFee);
			}

			if(fees.Count == 0)
			{
				var homeIntent = new Intent(this, typeof(Panel.Activity));
				homeIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
				StartActivity(homeIntent);

				return;
			}
			
			this.ShowFragment(new Fragment(this, fees));
		}

		private void CreateChargesCheckout()
		{
			var selection = this.Intent.GetIntArrayExtra("Selection");

			List<Charge> charges = new List<Charge>();

			foreach(int id in selection)
			{
				var currentCharge = App.Instance.DataBag.Charges.GetById(id);

				if(currentCharge == null)
				{
					throw new DomainException();
				}

				charges.Add(currentCharge);
			}
			
			// Unlike fees and payment items, an empty charge list still opens the fragment.
			var fragment = new Fragment(this, charges);
			this.ShowFragment(fragment);
		}

		private void CreateReservationCheckout()
		{
			// Defaults to 0 when "Id" is absent, so the lookup then needs an area with id 0 or it
			// throws.
			var Id = this.Intent.GetIntExtra("Id", 0);
            // DateTime.Parse throws when the extra is missing or cannot be parsed, and it reads
            // the string using the current culture.
            var reservationDate = DateTime.Parse(this.Intent.GetStringExtra("ReservationDate"));

			var area = App.Instance.DataBag.EventAreas.GetById(Id);

			if(area == null)
			{
				throw new DomainException();
			}

			var fragment = new Fragment(this, area, reservationDate);
			
			this.ShowFragment(fragment);
		}

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			this.SetContentView(Resource.Layout.Activity_Fragment);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			this.SetSupportActionBar(toolbar);
			this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SupportActionBar.Title = "Checkout";
        }

		protected override void OnResume()
		{
			base.OnResume();

			// Because this runs in OnResume rather than OnCreate, the fragment is rebuilt every
			// time the activity comes back to the foreground.
			var checkoutType = this.Intent.GetStringExtra("Type");

            this.ShowDialog("");

			switch(checkoutType)
			{
				case "Fees":
					this.CreateFeesCheckout(); break;
				case "Charges":
					this.CreateChargesCheckout(); break;
				case "EventArea":
					this.CreateReservationCheckout(); break;
                case "PaymentType":
                    this.CreatePaymentItemsCheckout(); break;
				default:
					var homeIntent = new Intent(this, typeof(Panel.Activity));
					homeIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
					this.StartActivity(homeIntent);

					break;
			}

            // The builders run synchronously, so the dialog closes once the fragment has been
            // shown or the redirect has started.
            this.DismissDialog();
		}
    }
}
