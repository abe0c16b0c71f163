/*
 * Shows the signed-in resident's account screen and lets them replace their profile picture.
 * OnCreateView fills the layout from App.Instance.UserData, the current session, the settlement's
 * lot, and the fees, residents and warranties in App.Instance.DataBag. It also wires click
 * handlers for the property button, the cohabitants row, the settings icon and the profile image.
 * A new picture follows one chain: a choice dialog asks PermissionHelper for permissions, then
 * PermissionHelper_OnResult or PermissionHelper_OnResultGallery starts the camera (request 0) or a
 * gallery chooser (request 1). OnActivityResult then prepares the file at FileUri, and
 * ProfilePicturePostRequest uploads it, posts its name and stores that name through
 * SetNewProfileImage. FileUri is the state passed along that chain, and pull-to-refresh reloads
 * all data and restarts the activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Fenrinia.Core;
using System.Linq;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Support.V4.Content.Res;
using Android.Support.V4.App;
using Android.Graphics;

using Fenrinia.Modules.Sessions;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Domain;
using Refractored.Controls;
using Com.Bumptech.Glide;
using Xdroid.Infrastructure;
using Android.Support.V4.Widget;
using Fenrinia.Droid.Modules.Account.Lots;

namespace Fenrinia.Droid.Modules.Account.Information
{

    public class Fragment : BaseFragment
    {
        /// <summary>
        /// Code of the picture currently shown. It is set from UserData when the view is built and
        /// replaced by SetNewProfileImage after an upload, and it is the value the preview activity
        /// receives.
        /// </summary>
        string ImageCode;
        CircleImageView UserImage;
        SwipeRefreshLayout SwipeRefresh;
        public Fragment(BaseActivity baseActivity) : base(baseActivity)
        {
        }

        /// <summary>
        /// Request code 0 is the camera capture into FileUri and 1 is the gallery pick.
        /// </summary>
        public override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The dialog opened here stays up until the cancel branch below or one of the OK/KO
            // callbacks in ProfilePicturePostRequest calls DismissDialog.
            BaseActivity.ShowDialog("");

            if (resultCode == Result.Canceled)
            {
                BaseActivity.DismissDialog();
            }

            if (requestCode == 0 && resultCode == Result.Ok)
            {
                // PermissionHelper_OnResult told the camera through MediaStore.ExtraOutput to
                // write into FileUri, so the image is already in that file and only needs
                // compressing before the upload.
                await Xdroid.Infrastructure.FileHelper.CompressAndFixImageFile(FileUri, 70);

                // ProfilePicturePostRequest is async void, so this call returns at its first await
                // and an exception thrown inside it is not seen here.
                ProfilePicturePostRequest();

            }
            else if (requestCode == 1 && resultCode == Result.Ok)
			{
                // The gallery hands back a content URI in data.Data, so the image is first copied
                // into a new png file. From there the gallery path shares the camera path's
                // compress and upload steps, which both work on FileUri.
                FileUri = Xdroid.Infrastructure.FileHelper.GetNewFileUri(BaseActivity, "png");
                await Xdroid.Infrastructure.FileHelper.CopyFile(data.Data, FileUri);
                await Xdroid.Infrastructure.FileHelper.CompressAndFixImageFile(FileUri, 70);


                ProfilePicturePostRequest();
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.Account_Information, container, false);
            LinearLayout residentsLayout = view.FindViewById<LinearLayout>(Resource.Id.residentsLayout);

            TextView user = view.FindViewById<TextView>(Resource.Id.user);
            TextView phoneTextView = view.FindViewById<TextView>(Resource.Id.phoneTextview);
            TextView cellphone = view.FindViewById<TextView>(Resource.Id.cellphone);
            TextView emailTextView = view.FindViewById<TextView>(Resource.Id.emailTextview);
            TextView locationTextView = view.FindViewById<TextView>(Resource.Id.locationTextview);
            TextView addressTextView = view.FindViewById<TextView>(Resource.Id.addressTextview);
            TextView aliasTextView = view.FindViewById<TextView>(Resource.Id.aliasTextview);
            TextView locationTxt = view.FindViewById<TextView>(Resource.Id.locationText);
            TextView modelTxt = view.FindViewById<TextView>(Resource.Id.modelText);
            TextView saleDateTxt = view.FindViewById<TextView>(Resource.Id.saleDateText);
            TextView lastMonthPaidTxt = view.FindViewById<TextView>(Resource.Id.lastMonthPaidText);
            TextView pendingFessCountTxt = view.FindViewById<TextView>(Resource.Id.pendingFessCountText);
            TextView pendingFeesTxt = view.FindViewById<TextView>(Resource.Id.pendingFeesText);
            TextView validWarrentiesTxt = view.FindViewById<TextView>(Resource.Id.validWarrantiesText);
            TextView cohabitantsTxt = view.FindViewById<TextView>(Resource.Id.cohabitantsText);
            ImageView settings = view.FindViewById<ImageView>(Resource.Id.settingsImgBtn);
            UserImage = view.FindViewById<CircleImageView>(Resource.Id.profileImageView);

            // The list is read once here and captured by the residents click handler, so the count
            // and the dialog show the same snapshot until the view is rebuilt.
            List<Resident> cohabitants = GetCohabitants();

            modelTxt.Text = GetModel();
            saleDateTxt.Text = GetSaleDate();
            lastMonthPaidTxt.Text = GetLastMontPaid();
            pendingFessCountTxt.Text = GetPendingFeesCount().ToString();
            // "C2" gives a currency string with two decimals in the app's culture; for example,
            // with an en-US culture 1234.5 shows as $1,234.50.
            pendingFeesTxt.Text = GetPendingFeesAmount().ToString("C2", App.Instance.Culture);
            validWarrentiesTxt.Text = GetValidWarrantiesCount().ToString();
            cohabitantsTxt.Text = cohabitants.Count.ToString();

            var residentInfo = App.Instance.UserData;


            // Without an image code the bundled icon is shown. Otherwise the image URL is the
            // upload folder and the code joined by plain concatenation.
            if (string.IsNullOrEmpty(residentInfo.ImageCode))
                UserImage.SetImageResource(Resource.Drawable.ProfileIcon);
            else
            {
                ImageCode = residentInfo.ImageCode;
                Glide.With(BaseActivity).Load(App.Instance.ImagesUploadFolder + ImageCode).Into(UserImage);
            }


            user.Text = residentInfo.Name + " " + residentInfo.FirstLastName + " " + residentInfo.SecondLastName;

            // An empty number hides the whole line rather than showing the label with nothing
            // after it; the cellphone line below follows the same rule.
            if (string.IsNullOrEmpty(residentInfo.Phone))
                phoneTextView.Visibility = ViewStates.Gone;
            else
                phoneTextView.Text = GetText(Resource.String.fragment_account_nphone) + " " + residentInfo.Phone;

            if (string.IsNullOrEmpty(residentInfo.Cellphone))
                cellphone.Visibility = ViewStates.Gone;
            else
                cellphone.Text = GetText(Resource.String.fragment_account_nphonecel) + " " + residentInfo.Cellphone;
            
            // The ?? operator keeps a null email from reaching the TextView. Unlike the phone
            // lines, the email line stays visible when it is empty.
            emailTextView.Text = residentInfo.Email ?? "";

            Raw rawSession = App.Instance.CurrentSession;

            locationTextView.Text = rawSession.Location;
            addressTextView.Text = rawSession.Address;
            aliasTextView.Text = rawSession.Alias;

            Button property = view.FindViewById<Button>(Resource.Id.Account_Information_PropertyBtn);

            // When Sessions.Residents holds exactly one entry, the button that opens the Lots
            // activity is hidden.
            if (App.Instance.UserData.Sessions.Residents.Count == 1)
                property.Visibility = ViewStates.Gone;

            // The model row is hidden when the lot has no ModelId, even though GetModel has
            // already filled its text. The row's visibility depends on ModelId, while its text
            // depends on ModelName.
            if (!App.Instance.Settlement.Lot.ModelId.HasValue)
                view.FindViewById<LinearLayout>(Resource.Id.modelLayout).Visibility = ViewStates.Gone;

            if (!App.Instance.Settlement.WarrantiesModule)
                view.FindViewById<LinearLayout>(Resource.Id.validWarrantiesLayout).Visibility = ViewStates.Gone;

            // A StateListDrawable uses the first state set that matches, so the pressed entry has
            // to be added before the wildcard, which matches every state. In the other order the
            // button would never show the pressed tint.
            StateListDrawable stateListDrawableClickbleBtn = new StateListDrawable();
            stateListDrawableClickbleBtn.AddState(new int[] { Android.Resource.Attribute.StatePressed }, GetTintedDrawable(Resources, Resource.Mipmap.PropertyBtn, Resource.Color.secondaryDark));
            stateListDrawableClickbleBtn.AddState(StateSet.WildCard.ToArray(), GetTintedDrawable(Resources, Resource.Mipmap.PropertyBtn, Resource.Color.seconday));
            property.SetBackgroundDrawable(stateListDrawableClickbleBtn);


            // Without camera permission, a tap only requests it (again after a denial) and the
            // chooser is not shown; the user has to tap again once it is granted.
            settings.Click += (a, e) =>
			{
                // 101 is only passed to RequestPermissions; nothing in this class reacts to the
                // result of that request.
                int CAMERA_REQUEST = 101;
                if (ContextCompat.CheckSelfPermission(BaseActivity, Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(BaseActivity, Android.Manifest.Permission.Camera))
                    {
                        ActivityCompat.RequestPermissions(BaseActivity,
                                new String[] { Android.Manifest.Permission.Camera }, CAMERA_REQUEST);
                    }
                    else
                    {
                        ActivityCompat.RequestPermissions(BaseActivity,
                                new String[] { Android.Manifest.Permission.Camera }, CAMERA_REQUEST);
                    }
                }else{
                    // The positive button leads to the camera and asks for storage and camera
                    // permission, while the negative button leads to the gallery and asks only for
                    // storage. Each button sets PermissionHelper.OnResult before calling Request,
                    // so the answer reaches the matching handler.
                    var builder = new Android.App.AlertDialog.Builder(BaseActivity);
                    builder.SetTitle(GetText(Resource.String.FileHelper_SelectMethod));
                    builder.SetMessage(GetText(Resource.String.Base_CameraMsg));
                    builder.SetPositiveButton(GetText(Resource.String.Base_Accept), (senderAlert, args) =>
                    {
                        //Se debe de checar el permiso
                        BaseActivity.PermissionHelper.OnResult = PermissionHelper_OnResult;
                        BaseActivity.PermissionHelper.Request(new[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.Camera });
                    });

                    builder.SetNegativeButton(GetText(Resource.String.Base_cancel), (object sender, DialogClickEventArgs x) =>
                    {
                        BaseActivity.PermissionHelper.OnResult = PermissionHelper_OnResultGallery;
                        BaseActivity.PermissionHelper.Request(new[] { Android.Manifest.Permission.WriteExternalStorage });
                    });

                    var dialog = builder.Create();
                    dialog.Show();
                }
			};

            property.Click += (a, e) =>
            {
                var intent = new Intent(Activity, typeof(Droid.Modules.Account.Lots.Activity));
                // Start activity
                StartActivity(intent);
            };

            residentsLayout.Click += (a, e) =>
             {
                // Builds one line per cohabitant's full name, each ending in a newline. When there
                // are no cohabitants, the text is replaced by the fallback message.
                string resident = string.Empty;

                for (int i = 0; i < cohabitants.Count; i++)
                {
                    resident += cohabitants[i].User.FullName + "\n";
                }

                if (cohabitants.Count == 0)
                    resident = GetText(Resource.String.Account_Information_LOtMateFailText);

                var builder = new AlertDialog.Builder(BaseActivity);
                builder.SetTitle(GetText(Resource.String.Account_Information_LotMatesText));
                builder.SetMessage(resident);
                // The handler is empty, so the button only closes the dialog.
                builder.SetPositiveButton(GetText(Resource.String.Base_Acept), (object sender, DialogClickEventArgs x) =>
                {

                });

                var dialog = builder.Create();
                dialog.Show();

             };

            
            UserImage.Click += (a, e) =>
            {
                // With an image code, the preview receives the code in the ImageCode field, not a
                // full URL. Without one, the same camera-or-gallery dialog as the settings icon is
                // shown, but without its camera-permission check first.
                if (!string.IsNullOrWhiteSpace(residentInfo.ImageCode))
                {
                    var intent = new Intent(Activity, typeof(Fenrinia.Droid.Modules.ImagePreview.Activity));
                    intent.PutExtra("imageUrl", ImageCode);
                    StartActivity(intent);
                }else{
                    var builder = new Android.App.AlertDialog.Builder(BaseActivity);
                    builder.SetTitle(GetText(Resource.String.Error_Sure));
                    builder.SetPositiveButton(GetText(Resource.String.Base_Accept), (senderAlert, args) =>
                    {
                        //Se debe de checar el permiso
                        BaseActivity.PermissionHelper.OnResult = PermissionHelper_OnResult;
                        BaseActivity.PermissionHelper.Request(new[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.Camera });

                    });

                    builder.SetNegativeButton(GetText(Resource.String.Base_cancel), (object sender, DialogClickEventArgs x) =>
                    {
                        BaseActivity.PermissionHelper.OnResult = PermissionHelper_OnResultGallery;
                        BaseActivity.PermissionHelper.Request(new[] { Android.Manifest.Permission.WriteExternalStorage });
                    });

                    var dialog = builder.Create();
                    dialog.Show();
                }
            };


            // The refresh listener is attached last, after all the views and handlers are in
            // place.
            SwipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            SwipeRefresh.Refresh += SwipeRefresh_Refresh;

            return view;

        }

		public override void OnResume()
		{
			base.OnResume();
		}

		/// <summary>
		/// Keeps three copies in step: App.Instance.UserData, the ImageCode field, and the
		/// "UserData" JSON in BaseActivity.Storage.
		/// </summary>
		void SetNewProfileImage(string profileImageCode)
        {
            App.Instance.UserData.ImageCode = profileImageCode;
            ImageCode = profileImageCode;

            SimpleStorage storage = BaseActivity.Storage;

            UserData currentUserData;
            // The stored JSON is read, changed and written back rather than built from
            // App.Instance.UserData, so only ImageCode changes in the saved copy. This relies on a
            // "UserData" entry already being in storage.
            currentUserData = JsonConvert.DeserializeObject<UserData>(storage.Get("UserData"));
            currentUserData.ImageCode = profileImageCode;

            var userJson = JsonConvert.SerializeObject(currentUserData);

            storage.Put("UserData", userJson);
        }

        private string GetModel()
        {
            
            // A name that is only whitespace counts as missing and gets the no-model text.
            if(!string.IsNullOrWhiteSpace(App.Instance.Settlement.Lot.ModelName))
                return App.Instance.Settlement.Lot.ModelName;

            return GetText(Resource.String.fragment_account_model_noModel);

        }

        private string GetSaleDate(){
                       
            if (App.Instance.Settlement.Lot.SaleDate == null)
                return GetText(Resource.String.fragment_account_saleDate_noSaleDate);


            // The quoted slashes are literal, so the separator is "/" whatever the culture's own
            // date separator is. MMMM writes the full month name in the app culture, between a
            // two-digit day and a four-digit year.
            return App.Instance.Settlement.Lot.SaleDate.Value.ToString("dd'/'MMMM'/'yyyy", App.Instance.Culture);

        }

        private string GetLastMontPaid(){
            // A fee counts as paid when it has a PaymentId. When no fee is paid, the no-last-month
            // text is returned.
            List<Fee> payedFees = App.Instance.DataBag.Fees.Where(x => x.PaymentId.HasValue).ToList();

			if (payedFees.Count == 0)
    			return GetText(Resource.String.fragment_account_lastMonth_noLastMonth);

			var culture = App.Instance.Culture;
			// The latest paid period start is written as month name, "/", then year, and
			// title-cased because some cultures write month names in lower case; for example,
			// "marzo" becomes "Marzo".
			return culture.TextInfo.ToTitleCase(payedFees.Max(x => x.Period.StartDate).ToString("MMMM/yyyy", App.Instance.Culture));

		}

        private int GetPendingFeesCount()
        {
            // A fee is pending when it is unpaid and its period began before GetNow(), so unpaid
            // fees for future periods are left out. GetPendingFeesAmount uses the same two
            // conditions, so the count and the amount cover the same fees.
            int pending = App.Instance.DataBag.Fees.Where(x => x.Period.StartDate < App.Instance.GetNow() && !x.PaymentId.HasValue).Count();

            return pending;

        }

        private decimal GetPendingFeesAmount()
        {
            // Sums Remaining, not a full fee amount. For example, unpaid past fees with Remaining
            // 100 and 50 plus one unpaid future fee give 150 here and a count of 2 in
            // GetPendingFeesCount.
            var balance = App.Instance.DataBag.Fees.Where(x => !x.PaymentId.HasValue && x.Period.StartDate < App.Instance.GetNow()).Sum(x => x.Remaining);

            return balance;
        }

        private List<Resident> GetCohabitants()
        {
            // Keeps every resident except the entry whose ResidentId equals the current session's
            // SessionId.
            List<Resident> residents = App.Instance.DataBag.Residents.Where(x => x.ResidentId != App.Instance.CurrentSession.SessionId).ToList();

            return residents;
        }

        private Drawable GetTintedDrawable(Resources res, int drawableResId, int colorResId)
        {
            Drawable drawable = Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, drawableResId, null).Mutate();
            // ContextCompat.GetColor resolves the colour resource to an ARGB value, and SrcIn
            // keeps the drawable's shape (its alpha) while painting it entirely in that colour.
            var color = new Android.Graphics.Color(ContextCompat.GetColor(BaseActivity, colorResId));
            // The drawable is mutated before its colour filter is set, so the pressed and normal
            // copies of the same resource each keep their own tint.
            drawable.SetColorFilter(color, Android.Graphics.PorterDuff.Mode.SrcIn);
            return drawable;
        }

        private async void ProfilePicturePostRequest()
        {
            var profileModel = new PostImageModel();

            // The stream is taken from FileUri as soon as the request is built. The OK callback
            // only records the server's file name in profileModel for the post that follows.
            var upload = await new ImageUploadRequest(FileHelper.GetStreamFromUri(FileUri))
            {
                OK = (result) =>
                {
                    profileModel.FileName = result.FileName;
                },
                KO = (result) =>
                {
                    BaseActivity.DismissDialog();
                    ShowAlert("Error", GetText(Resource.String.Erro_Msg), "");
                }
            }.Upload();

            // When Upload returns false the post is skipped, and the KO callback is what dismisses
            // the dialog and shows the alert.
            if (!upload)
                return;

            // Sends the recorded file name to api/resident/image. Only its OK callback shows the
            // new picture and saves it through SetNewProfileImage, so a failed post leaves the old
            // code in UserData, the field and storage.
            await new WebApiRequest<bool>("api/resident/image", profileModel, "POST")
            {
                OK = (result) =>
                {
                    BaseActivity.DismissDialog();

                    Toast.MakeText(BaseActivity, GetText(Resource.String.ProfileImage_Ok), ToastLength.Long).Show();
                    Glide.With(BaseActivity).Load(App.Instance.ImagesUploadFolder + profileModel.FileName).Into(UserImage);
                    SetNewProfileImage(profileModel.FileName);

                },
                KO = (result) =>
                {
                    BaseActivity.DismissDialog();

                    ShowAlert("Error", GetText(Resource.String.Error_Sure), "");
                }
            }.Load();
        }

        /// <summary>
        /// Counts warranties still running, each lasting ValidDays from the lot's sale date. For
        /// example, a sale 100 days ago with warranties of 90 and 365 days gives 1.
        /// </summary>
        private int GetValidWarrantiesCount()
        {
            var now=  App.Instance.GetNow();
            var count = 0;

            List<Warranty> warranties = App.Instance.DataBag.Warranties.ToList<Warranty>();

            var saleDate = App.Instance.Settlement.Lot.SaleDate;
            // Without a sale date no warranty can be dated, so 0 is returned even when warranties
            // exist.
            if (!saleDate.HasValue)
                return 0;

            foreach (var warranty in warranties)
            {
                if (saleDate.Value.AddDays(warranty.ValidDays) > now)
                    count++;
            }

            return count;
        }

        private string GetPositiveBalance()
        {
            return App.Instance.Settlement.Lot.LotBalance.ToString("C2", App.Instance.Culture);
        }

        void PermissionHelper_OnResult(bool granted)
		{
            // A denial simply ends the flow without any message.
            if (!granted)
                return;

            // A new png file is created for each capture, and ExtraOutput makes the camera app
            // write the image there. Request code 0 sends the result to the camera branch of
            // OnActivityResult.
            FileUri = FileHelper.GetNewFileUri(BaseActivity, "png");
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, FileUri);
            StartActivityForResult(intent, 0);
        }

        void PermissionHelper_OnResultGallery(bool granted)
        {
            if (!granted)
                return;
            
            var intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Android.Content.Intent.ActionGetContent);
            Intent chooser = Intent.CreateChooser(intent, GetText(Resource.String.fragment_account_photo_msg));
            StartActivityForResult(chooser, 1);

        }

        /// <summary>
        /// On success everything is reloaded, and the activity is restarted so every screen is
        /// rebuilt from fresh data; a failed load shows the error instead.
        /// </summary>
        private async void SwipeRefresh_Refresh(object sender, EventArgs e)
        {
            try
            {
                // LoadEverything reports failure by returning false; that case alerts and stops
                // the spinner, while a thrown exception is caught below.
                if (!await App.Instance.Loader.LoadEverything())
                {
                    ShowAlert("Error", "Error", "OK");
                    SwipeRefresh.Refreshing = false;
                    return;
                }

                // Called only after a successful load.
                BaseActivity.RegisterMobileDevice(true);

                Toast.MakeText(BaseActivity, Resource.String.Base_SuccesfulUpdate, ToastLength.Short).Show();

                // A fresh instance of the Activity type is started and the current one is
                // finished, so the screen is rebuilt from the reloaded data.
                var intent = new Intent(BaseActivity, typeof(Activity));
                SwipeRefresh.Refreshing = false;
                BaseActivity.StartActivity(intent);
                BaseActivity.Finish();
            }
            catch (Exception)
            {
                ShowAlert("Error", "Error", "OK");
            }
            // Runs after the success path and after a caught exception; the false-load path has
            // already stopped the spinner before returning.
            SwipeRefresh.Refreshing = false;
        }
    }
}
