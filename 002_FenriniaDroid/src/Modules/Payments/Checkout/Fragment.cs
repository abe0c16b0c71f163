/*
 * Takes card details for one checkout and pays in two server calls. A constructor fixes the
 * payment kind (fees, payment items, charges or a reservation), its data and a Total. OnCreateView
 * shows that data with a card form as the list footer. The pay button validates the form, then
 * runs the matching Pay method to register the payment with the app API. On a registration reply,
 * PaymentRequest sends the card data and the returned token to the Cytelix gateway and opens the
 * ICheckout fragment when the gateway approves.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Domain;
using PerpetualEngine.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using Fenrinia.Core.Cytelix;
using Fenrinia.Droid.Modules.Payments.ICheckout;
using Fenrinia.Droid.Modules.Payments.PreCheckout;
using Fenrinia.Modules.EventAreas.Reservations;
using Fenrinia.Modules.Fees;
using Fenrinia.Modules.Payments;
using static Android.Widget.AdapterView;
using static Domain.EventArea;

namespace Fenrinia.Droid.Modules.Payments.Checkout
{
    /// <summary>
    /// Array adapter whose Count is fixed at the size the list had when the adapter was built;
    /// later changes to that list do not change Count.
    /// </summary>
    public class SpinnerAdapter : ArrayAdapter<string>
    {
        private int count;

        public SpinnerAdapter(Context context, int textViewResourceId, List<string> objects) : base(context, textViewResourceId, objects)
        {
            count = objects.Count;
        }

        public override int Count
        {
            get { return count; }
        }
    }

    /// <summary>
    /// Which of the four constructors ran decides PaymentGroupType, and that one value picks both
    /// the list adapter in OnCreateView and the Pay method the button runs.
    /// </summary>
    public class Fragment : BaseFragment
    {
        /// <summary>
        /// Sum of the amounts to pay, set by the constructor; OnCreateView adds Surcharge to it
        /// when it draws the footer.
        /// </summary>
        private decimal Total;
        private ListView ListView;
        private EditText CardName;
        private EditText CardEmail;
        private EditText CardNumber;
        private EditText CardCVV;
        private TextInputLayout CardNameInputLayout;
        private TextInputLayout CardEmailInputLayout;
        private TextInputLayout CardNumberInputLayout;
        private TextInputLayout CardCVVInputLayout;
        private Spinner SpinnerMonth, SpinnerYear;
        private Button pay;
        private TextView SurchargeView;

        /// <summary>
        /// Read by both switch statements in OnCreateView; only the data for this kind is filled,
        /// and the fields of the other kinds stay null.
        /// </summary>
        private PaymentGroupTypes PaymentGroupType;
        /// <summary>
        /// Expiry month (1 to 12) and four-digit year; both are null until the spinners'
        /// ItemSelected handlers set them, and PaymentRequest reads them with .Value.
        /// </summary>
        private int? Month;
        private int? Year;
        /// <summary>
        /// Extra amount added to the shown total; null hides the surcharge line.
        /// </summary>
        private decimal? Surcharge;

        //OPTION 1
        private List<Fee> Fees;
        /// <summary>
        /// Reservation returned by the server when PayReservation registers a booking.
        /// </summary>
        private Fenrinia.Modules.EventAreas.Reservations.Raw RawReservation;
        private Modules.Payments.PreCheckout.Adapter<Fee> FeeAdapter;

        #region Option 1 | Pay Fees
        public Fragment(BaseActivity baseActivity, List<SelectionEntity> paymentItems, decimal? surcharge) : base(baseActivity)
        {
            // Selected items add up what is still Remaining, penalties included, as fees do.
            this.Total = paymentItems.Sum(x => x.Entity.Remaining);
            this.PaymentItems = paymentItems;
            this.Surcharge = surcharge;
            PaymentGroupType = PaymentGroupTypes.PaymentItem;
        }

        /// <summary>
        /// Fee checkout: the total is the sum of each fee's Remaining, e.g. fees with 300 and 150
        /// remaining give 450.
        /// </summary>
        public Fragment(BaseActivity baseActivity, List<Fee> fees, decimal? surcharge) : base(baseActivity)
        {
            this.Total = fees.Sum(x => x.Remaining);
            this.Fees = fees;
            this.Surcharge = surcharge;
            PaymentGroupType = PaymentGroupTypes.LotFees;
        }

        /// <summary>
        /// Registers the selected fees with the app API as id and type pairs. On success it
        /// dismisses the wait dialog and passes the returned token to PaymentRequest. On failure it
        /// shows the translated error. It returns the result of Load, which the click handler uses
        /// to decide whether to enable pay again.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PayLotFees()
        {
            var model = new PostPaymentModel
            {
                Items = Fees
                          .Select(x => new PostPaymentItem() { Id = x.EntityId, Type = x.ItemType })
                          .ToList()
            };

            return await new WebApiRequest<OutputPaymentModel>("api/resident/payment", model, "POST")
            {
                OK = (OutputPaymentModel response) =>
                {
                    BaseActivity.DismissDialog();
                    PaymentRequest(response.Token);
                },
                KO = async (string error) =>
                {
                    // The reload is awaited before the dialog is dismissed, so the wait dialog
                    // stays up while payments are refreshed from the server.
                    await App.Instance.Loader.LoadPayments();
                    BaseActivity.DismissDialog();

                    error = I18N_Server_Error(error);
                    ShowAlert("Error", error, "");
                }
            }.Load();
        }
        #endregion

        #region Option 2 | Pay Payment Items
        //OPTION 2
        private List<SelectionEntity> PaymentItems;
        private Modules.Payments.PreCheckout.Adapter<SelectionEntity> PaymentItemsAdapter;

        /// <summary>
        /// Same flow as PayLotFees, except that each id and type comes from the Entity wrapped by
        /// the selection.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PayPaymentItems()
        {
            var model = new PostPaymentModel
            {
                Items = PaymentItems
                          .Select(x => new PostPaymentItem() { Id = x.Entity.EntityId, Type = x.Entity.ItemType })
                          .ToList()
            };

            return await new WebApiRequest<OutputPaymentModel>("api/resident/payment", model, "POST")
            {
                OK = (OutputPaymentModel response) =>
                {
                    BaseActivity.DismissDialog();
                    PaymentRequest(response.Token);
                },
                KO = async (string error) =>
                {
                    await App.Instance.Loader.LoadPayments();
                    BaseActivity.DismissDialog();

                    error = I18N_Server_Error(error);
                    ShowAlert("Error", error, "");
                }
            }.Load();
        }
        #endregion

        #region Option 3 | Pay Receipt

        //OPTION 3
        private List<Charge> Charges;
        private Modules.Payments.PreCheckout.Adapter<Charge> ChargeAdapter;

        /// <summary>
        /// Charge checkout: the total sums Amount rather than a remaining balance, e.g. charges of
        /// 80 and 20 give 100.
        /// </summary>
        public Fragment(BaseActivity baseActivity, List<Charge> charges, decimal? surcharge) : base(baseActivity)
        {
            this.Total = charges.Sum(x => x.Amount);
            this.Charges = charges;
            this.Surcharge = surcharge;
            PaymentGroupType = PaymentGroupTypes.LotCharges;
        }

        /// <summary>
        /// Registers the charges on the v2 charge endpoint and passes the token to PaymentRequest
        /// on success; unlike the fee and item paths, its failure branch shows the error without
        /// reloading payments.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PayLotCharges()
        {
            var model = new PostPaymentModel
            {
                Items = Charges
                          .Select(x => new PostPaymentItem() { Id = x.EntityId, Type = x.ItemType })
                          .ToList()
            };

            return await new WebApiRequest<ChargePaymentOutput>("api/v2/resident/charge/payment", model, "POST")
            {
                OK = (ChargePaymentOutput response) =>
                {
                    BaseActivity.DismissDialog();
                    PaymentRequest(response.Token);
                },
                KO = (string error) =>
                {
                    BaseActivity.DismissDialog();
                    error = I18N_Server_Error(error);
                    ShowAlert("Error", error, "");
                }
            }.Load();
        }
        #endregion

        #region Option 4 | Pay Reservation

        //OPTION 4
        public Fragment(BaseActivity baseActivity, EventArea eventArea, DateTime reservationDate, decimal? surcharge) : base(baseActivity)
        {
            // Reservation checkout: the total is the area's Price, so Price must have a value or
            // .Value throws.
            this.Total = eventArea.Price.Value;
            this.EventArea = eventArea;
            this.ReservationDate = reservationDate;
            this.Surcharge = surcharge;
            PaymentGroupType = PaymentGroupTypes.Reservations;
        }

        private EventArea EventArea;
        private DateTime? ReservationDate;
        private Modules.Payments.PreCheckout.Adapter<EventArea> EventAreaAdapter;

        /// <summary>
        /// Books the event area starting at ReservationDate, then keeps the returned reservation in
        /// RawReservation before starting the card payment with the response token.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> PayReservation()
        {
            var model = new PostModel
            {
                EventAreaId = EventArea.EventAreaId,
                StartDate = ReservationDate.Value
            };

            return await new WebApiRequest<PostModelResult>("api/resident/event-area/reservation", model, "POST")
            {
                OK = (PostModelResult response) =>
                {
                    BaseActivity.DismissDialog();
                    RawReservation = response.EventAreaReservation;
                    PaymentRequest(response.Token);
                },
                KO = (string error) =>
                {
                    BaseActivity.DismissDialog();
                    error = I18N_Server_Error(error);
                    ShowAlert("Error", error, "");
                }
            }.Load();
        }

        #endregion

        /// <summary>
        /// Second step for every payment kind. It sends the form's card fields, the expiry from the
        /// spinners and the token from the registration call to the gateway's app-process action.
        /// Month.Value and Year.Value need the spinner handlers to have run first.
        /// </summary>
        private async void PaymentRequest(string cytelixToken)
        {
            var model = new PostPaymentCytelixModel
            {
                Name = CardName.Text,
                Email = CardEmail.Text,
                Number = CardNumber.Text,
                Code = cytelixToken,
                CVV = CardCVV.Text,
                ExpiresMonth = Month.Value,
                ExpiresYear = Year.Value
            };

            await new CytelixWebApiRequest("app-process", model)
            {
                OK = (JsonResultModel response) =>
                {
                    BaseActivity.DismissDialog();
                    // Gateway code "0" means approved and moves on to the ICheckout fragment with
                    // the whole response. StaticLang.GetCytelixMessage turns any other code into a
                    // message, and the button is enabled again so the user can retry.
                    if (response.Code == "0")
                    {
                        BaseActivity.ShowFragment(new Fenrinia.Droid.Modules.Payments.ICheckout.Fragment(BaseActivity, response));
                    }
                    else
                    {
                        ShowAlert("Error", StaticLang.GetCytelixMessage(response.Code), "");
                        pay.Enabled = true;
                    }
                },
                KO = (error) =>
                {
                    BaseActivity.DismissDialog();
                    ShowAlert("Error", error, "");
                    pay.Enabled = true;
                }
            }.Load();
        }

        #region Spinners
        /// <summary>
        /// Builds both expiry spinners from the time App.Instance.GetNow() returns, and hooks up
        /// the handlers that set Year and Month.
        /// </summary>
        private void FillSpinners(View view)
        {
            DateTime now = App.Instance.GetNow();

            #region Year Spinner
            SpinnerYear = view.FindViewById<Spinner>(Resource.Id.card_valod_year);
            List<string> list = new List<string>();
            // The modulo drops the thousands, e.g. 2030 % 1000 = 30, so the list shows two-digit
            // years.
            var year = now.Year % 1000;

            // Five consecutive years, starting with the current one, which is preselected at
            // position 0.
            list.Add(year.ToString());
            list.Add((year + 1).ToString());
            list.Add((year + 2).ToString());
            list.Add((year + 3).ToString());
            list.Add((year + 4).ToString());

            SpinnerAdapter dataAdapterYear = new SpinnerAdapter(BaseActivity, Android.Resource.Layout.SimpleSpinnerItem, list);
            dataAdapterYear.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            SpinnerYear.Adapter = dataAdapterYear;
            SpinnerYear.SetSelection(0);
            SpinnerYear.ItemSelected += (sender, e) =>
            {
                var selected = SpinnerYear.GetItemAtPosition(e.Position).ToString();
                // Turns the two-digit entry back into a full year: "30" becomes 2000 + 30 = 2030.
                Year = (2000 + int.Parse(selected));
            };
            #endregion

            #region Month Spinner
            SpinnerMonth = view.FindViewById<Spinner>(Resource.Id.card_valid_month);
            // Month names come from the months array resource; the handler uses their position,
            // not their text, as the month number.
            List<string> months = Resources.GetStringArray(Resource.Array.months).ToList();
            SpinnerAdapter dataAdapterMonth = new SpinnerAdapter(BaseActivity, Android.Resource.Layout.SimpleSpinnerItem, months);
            dataAdapterMonth.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            SpinnerMonth.Adapter = dataAdapterMonth;
            // Preselects the current month. Positions are zero-based, so month 3 is position 2,
            // and the handler maps position 2 back to Month = 3.
            SpinnerMonth.SetSelection(now.Month - 1);
            SpinnerMonth.ItemSelected += (sender, e) =>
            {
                Month = e.Position + 1;
            };
            #endregion
        }
        #endregion

        /// <summary>
        /// Runs every check without stopping at the first failure, so each field's error state is
        /// refreshed, and returns false if any check fails. Name and email errors appear under
        /// their fields. A short card number and a short CVV each open an alert dialog, so both
        /// dialogs can open together.
        /// </summary>
        private bool ValidateForm()
        {
            bool valid = true;

            #region Card Name validation
            if (string.IsNullOrWhiteSpace(CardName.Text))
            {
                valid = false;
                CardNameInputLayout.ErrorEnabled = true;
                CardNameInputLayout.Error = Resources.GetString(Resource.String.fieldIsRequired);
            }
            else
            {
                // Clears the empty-name error first; the all-digits check below may set a new one.
                CardNameInputLayout.ErrorEnabled = false;

                long n;
                // A name made only of digits fails with a message under the field.
                if (long.TryParse(CardName.Text, out n))
                {
                    valid = false;
                    CardNameInputLayout.ErrorEnabled = true;
                    CardNameInputLayout.Error = Resources.GetString(Resource.String.notValid);
                }
            }
            #endregion

            #region email validation
            if (CardEmail.Text.Length <= 5)
            {
                valid = false;
                CardEmailInputLayout.ErrorEnabled = true;
                CardEmailInputLayout.Error = Resources.GetString(Resource.String.notValid);
            }
            else
            {
                if (!CardEmail.Text.Contains("@"))
                {
                    valid = false;
                    CardEmailInputLayout.ErrorEnabled = true;
                    CardEmailInputLayout.Error = Resources.GetString(Resource.String.invalide_email);
                }
                // The error is cleared only when the address has both an "@" and a dot.
                else if (!CardEmail.Text.Contains("."))
                {
                    valid = false;
                    CardEmailInputLayout.ErrorEnabled = true;
                    CardEmailInputLayout.Error = Resources.GetString(Resource.String.invalide_email);
                }
                else
                {
                    CardEmailInputLayout.ErrorEnabled = false;
                }
            }
            #endregion

            #region Card Number validation
            // Fewer than 16 characters opens a dialog. Text of 16 or more must parse as a long, or
            // valid becomes false with no message. Letters, spaces and values beyond the range of
            // long (some 19-digit and all longer numbers) do not parse.
            if (CardNumber.Text.Length < 16)
            {
                valid = false;

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(BaseActivity);
                alert.SetTitle("Error");
                alert.SetMessage(GetText(Resource.String.cardNumberMin));

                alert.SetPositiveButton(Resources.GetString(Resource.String.accept), (a, e) =>
                {
                    return;
                });
                alert.Show();
            }
            else
            {
                long n;
                if (!long.TryParse(CardNumber.Text, out n))
                {
                    valid = false;
                }
            }
            #endregion

            #region Card CCV validation
            // Same pattern for the CVV: fewer than three characters opens a dialog, and otherwise
            // the text must parse as an int, with no message when it does not.
            if (CardCVV.Text.Length < 3)
            {
                valid = false;

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(BaseActivity);
                alert.SetTitle("Error");
                alert.SetMessage(GetText(Resource.String.cvvMin));

                alert.SetPositiveButton(Resources.GetString(Resource.String.accept), (a, e) =>
                {
                    return;
                });
                alert.Show();
            }
            else
            {
                int n;
                if (!int.TryParse(CardCVV.Text, out n))
                {
                    valid = false;
                }
            }
            #endregion

            return valid;
        }

        /// <summary>
        /// Replaces three exact server error texts with localized strings found by StaticLang key;
        /// any other text, even one that differs only in case or punctuation, is returned
        /// unchanged.
        /// </summary>
        private string I18N_Server_Error(string error)
        {
            if(error == "Sistema bancario fuera de servicio.")
            {
                error = Fenrinia.Core.StaticLang.Get("BankConnectionError");
            }
            if(error == "No hay pagos seleccionados.")
            {
                error = Fenrinia.Core.StaticLang.Get("NoPaymentsSelected");
            }
            if(error == "Residencial sin servicio de medio de pago activado.")
            {
                error = Fenrinia.Core.StaticLang.Get("NoBankingService");
            }

            return error;
        }

        /// <summary>
        /// Inflates the checkout layout, fills the list for this payment kind, then adds the card
        /// form as a list footer so it scrolls below the items.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ReservationPaymentCheckout, container, false);
            ListView = view.FindViewById<ListView>(Resource.Id.listView);

            // AdjustResize makes the window resize when the soft keyboard opens.
            BaseActivity.Window.SetSoftInputMode(SoftInput.AdjustResize);


            #region Fill ListView
            // Each kind wraps its data in the shared PreCheckout adapter; the reservation case
            // passes the single EventArea instead of a list.
            switch (PaymentGroupType)
            {
                case PaymentGroupTypes.LotFees:
                    this.FeeAdapter = new Modules.Payments.PreCheckout.Adapter<Fee>(this, Fees);
                    ListView.Adapter = FeeAdapter;
                    break;
                case PaymentGroupTypes.LotCharges:
                    this.ChargeAdapter = new Modules.Payments.PreCheckout.Adapter<Charge>(this, this.Charges);
                    ListView.Adapter = ChargeAdapter;
                    break;
                case PaymentGroupTypes.Reservations:
                    this.EventAreaAdapter = new Modules.Payments.PreCheckout.Adapter<EventArea>(this, EventArea);
                    ListView.Adapter = EventAreaAdapter;
                    break;
                case PaymentGroupTypes.PaymentItem:
                    this.PaymentItemsAdapter = new Modules.Payments.PreCheckout.Adapter<SelectionEntity>(this, PaymentItems);
                    ListView.Adapter = PaymentItemsAdapter;
                    break;
            }

            ListView.VerticalScrollBarEnabled = false;
            #endregion

            #region Footer
            // Inflated with the ListView as parent for layout parameters but not attached;
            // AddFooterView attaches it.
            View footerView = inflater.Inflate(Resource.Layout.ReservationPaymentCheckoutFooter, ListView, false);
            ListView.AddFooterView(footerView);
            FillSpinners(footerView);


            SurchargeView = footerView.FindViewById<TextView>(Resource.Id.surcharge);
            CardNameInputLayout = footerView.FindViewById<TextInputLayout>(Resource.Id.card_name_inputayout);
            CardEmailInputLayout = footerView.FindViewById<TextInputLayout>(Resource.Id.card_email_inputayout);
            CardNumberInputLayout = footerView.FindViewById<TextInputLayout>(Resource.Id.card_number_inputayout);
            CardCVVInputLayout = footerView.FindViewById<TextInputLayout>(Resource.Id.card_cvv_inputayout);

            CardName = footerView.FindViewById<EditText>(Resource.Id.card_name);
            CardEmail = footerView.FindViewById<EditText>(Resource.Id.card_email);
            CardNumber = footerView.FindViewById<EditText>(Resource.Id.card_number);
            CardCVV = footerView.FindViewById<EditText>(Resource.Id.card_cvv);

            // Prefills the cardholder name from the user profile (first name and both last names,
            // joined by single spaces) and the email from the same profile.
            CardName.Text = App.Instance.UserData.Name + " " + App.Instance.UserData.FirstLastName + " " + App.Instance.UserData.SecondLastName;
            CardEmail.Text = App.Instance.UserData.Email;

            Android.Widget.TextView totalView = footerView.FindViewById<Android.Widget.TextView>(Resource.Id.amount);

            // With a surcharge, both the shown total and Total include it, e.g. Total 450 and
            // Surcharge 9 show 459 and set Total to 459; without one, the surcharge line is
            // removed from the layout.
            if (Surcharge.HasValue)
            {
                totalView.Text = (Total + Surcharge.Value).ToString("C2", App.Instance.Culture);
                SurchargeView.Text = Surcharge.Value.ToString("C2", App.Instance.Culture);
                Total += Surcharge.Value;
            }
            else
            {
                totalView.Text = Total.ToString("C2", App.Instance.Culture);
                SurchargeView.Visibility = ViewStates.Gone;
            }

            pay = footerView.FindViewById<Button>(Resource.Id.pay);
            // Validates the form, shows the processing dialog, then disables pay and awaits the
            // registration call for this kind.
            pay.Click += async (a, e) =>
            {
                if (!ValidateForm())
                {
                    return;
                }

                BaseActivity.ShowDialog(GetText(Resource.String.processingPaymentPleaseWait));

                var registered = false;
                switch (PaymentGroupType)
                {
                    case PaymentGroupTypes.LotFees:
                        {
                            // A disabled button takes no clicks, so no second registration can
                            // start while this one is awaited.
                            pay.Enabled = false;
                            registered = await PayLotFees();
                        }
                        break;
                    case PaymentGroupTypes.LotCharges:
                        {
                            pay.Enabled = false;
                            registered = await PayLotCharges();
                        }
                        break;
                    case PaymentGroupTypes.Reservations:
                        {
                            pay.Enabled = false;
                            registered = await PayReservation();
                        }
                        break;
                    case PaymentGroupTypes.PaymentItem:
                        {
                            pay.Enabled = false;
                            registered = await PayPaymentItems();
                        }
                        break;
                }

                // Pay is re-enabled here only when the server refused the registration; after a
                // registration the gateway's answer re-enables it.
                if (!registered) pay.Enabled = true;
            };
            #endregion

            return view;
        }
    }
}
