/*
 * Runs the new-visit form: three image views that each open the camera after a permission request,
 * and a chain of spinners filled from fixed arrays, where a selection in one spinner refills the
 * next. A tap on an image view records which view it was in photoTarget and asks PermissionHelper
 * for storage and camera permission. On success TakePicture hands the camera a file URI kept in
 * FileUri, and OnActivityResult processes that file and loads it into the recorded view. Each
 * spinner fill stores the entry at position 0 in Street, House or Resident.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Xdroid.Infrastructure;
using Fenrinia.Core;
using Fragment = Android.Support.V4.App.Fragment;

namespace Fenrinia.Droid.Modules.Guard.Visits.New
{
    /// <summary>
    /// Portrait is fixed, so a rotation never recreates the activity and never drops the field
    /// values below, including the photo target set before the camera opens.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        /// <summary>
        /// The three photo targets; OnActivityResult picks among them by comparing photoTarget with
        /// the literal strings set in the click handlers.
        /// </summary>
        ImageView Vehicle, Id, LicensePlate;
        public Adapter Adapter { get; set; }
        public string Street;
        public string Resident;
        public string House;
        /// <summary>
        /// Set by each image view's click handler before the permission request and read after the
        /// camera returns, so it must hold one of the same three strings that OnActivityResult
        /// tests.
        /// </summary>
        string photoTarget;
        public Button Save;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.GuardCreate);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = GetText(Resource.String.NewVisit);

            Vehicle = FindViewById<ImageView>(Resource.Id.ivVehiclePhoto);
            Save = FindViewById<Button>(Resource.Id.btnSave);
            Id = FindViewById<ImageView>(Resource.Id.imvId);
            LicensePlate = FindViewById<ImageView>(Resource.Id.imvLicensePlate);

            Save.Click += (a, e) =>
            {

            };

            Vehicle.Click += (a, e) =>
            {
                photoTarget = "Vehicle";
                // Assigning with = replaces any earlier callback, so only the latest tap's request
                // takes a picture; a refusal takes no photo but leaves photoTarget at the new
                // value.
                PermissionHelper.OnResult = (ok) => { if (ok) TakePicture(); };
                PermissionHelper.Request(Manifest.Permission.WriteExternalStorage, Manifest.Permission.Camera);
            };

            LicensePlate.Click += (a, e) =>
            {
                photoTarget = "LicensePlate";
                PermissionHelper.OnResult = (ok) => { if (ok) TakePicture(); };
                PermissionHelper.Request(Manifest.Permission.WriteExternalStorage, Manifest.Permission.Camera);
            };


            Id.Click += (a, e) =>
            {
                photoTarget = "Id";
                PermissionHelper.OnResult = (ok) => { if (ok) TakePicture(); };
                PermissionHelper.Request(Manifest.Permission.WriteExternalStorage, Manifest.Permission.Camera);
            };

            var category = FindViewById<Spinner>(Resource.Id.spnCategory);
            var streetSpinner = FindViewById<Spinner>(Resource.Id.spnStreet);
            var residentSpinner = FindViewById<Spinner>(Resource.Id.spnResident);
            var carSpinner = FindViewById<Spinner>(Resource.Id.spnCarModel);

            SetCarModel(carSpinner);

            // Attached before SetStreets fills anything. SetStreets puts house numbers into
            // streetSpinner, and this handler turns its selected position, 0 to 2, into a resident
            // list, in addition to the handler that SetHouses adds to the same spinner.
            streetSpinner.ItemSelected += (a, e) =>
            {
                SetResidents(streetSpinner.SelectedItemPosition, residentSpinner);
            };

            // Runs after every handler above is attached, so selection events raised by the
            // spinners it fills reach them.
            SetStreets(category, streetSpinner, residentSpinner);

        }

        /// <summary>
        /// FileUri must be set before the camera starts, because the camera app writes the full
        /// image to the ExtraOutput URI and OnActivityResult reads that same field. Request code 0
        /// marks the result as a camera shot.
        /// </summary>
        public void TakePicture()
        {
            FileUri = FileHelper.GetNewFileUri(this, "png");
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, FileUri);
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// In this async void method the base call and the branch tests run at once, while the work
        /// after each await resumes only when that step finishes.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 0 && resultCode == Result.Ok)
            {
                // The loads below run only after this completes, so Glide reads the processed file
                // and not the raw capture.
                await FileHelper.CompressAndFixImageFile(FileUri, 70);

                // photoTarget decides which of the three views gets the photo. An unmatched value
                // loads nothing, and the compressed file stays on disk.
                if (photoTarget == "Vehicle")
                    Glide.With(this).Load(FileUri).Error(Resource.Drawable.material).Into(Vehicle);

                // In each branch Glide shows the material drawable if the file cannot be loaded.
                if (photoTarget == "Id")
                    Glide.With(this).Load(FileUri).Error(Resource.Drawable.material).Into(Id);

                if (photoTarget == "LicensePlate")
                    Glide.With(this).Load(FileUri).Error(Resource.Drawable.material).Into(LicensePlate);

            }
            else if (requestCode == 1 && resultCode == Result.Ok)
            {
                FileUri = FileHelper.GetNewFileUri(this, "png");
                await FileHelper.CopyFile(data.Data, FileUri);
                await FileHelper.CompressAndFixImageFile(FileUri, 70);
            }
        }

        /// <summary>
        /// The street names go into the first spinner (the category one on screen), and its
        /// selection fills the second (the street one) with houses.
        /// </summary>
        public void SetStreets(Spinner streetSpinner, Spinner houseSpinner, Spinner residentSpinner)
        {

            // A name's index here is the position switched on below, so the first name maps to the
            // first house list in SetHouses.
            var addressArray = new string[]
            {
                "Avenida Sonora",
                "Boulevard Mexico",
                "Calle Los Pinos"
            };

            // Fires for the spinner passed as streetSpinner; positions 0 to 2 each call SetHouses
            // with the same index, and any other position does nothing. Each call of SetStreets
            // adds another such handler.
            streetSpinner.ItemSelected += (a, e) =>
            {
                switch (streetSpinner.SelectedItemPosition)
                {
                    case 0:
                        SetHouses(0, houseSpinner, residentSpinner);
                        break;

                    case 1:
                        SetHouses(1, houseSpinner, residentSpinner);
                        break;

                    case 2:
                        SetHouses(2, houseSpinner, residentSpinner);
                        break;

                    default:
                        break;
                }
            };

            var siteAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, addressArray);
            siteAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            streetSpinner.Adapter = siteAdapter;
            // Street is read right after SetSelection(0), so it takes the name at position 0.
            streetSpinner.SetSelection(0);

            Street = addressArray[streetSpinner.SelectedItemPosition];
        }

        /// <summary>
        /// Each call adds another ItemSelected handler to houseSpinner, so repeated street changes
        /// stack handlers, and each one runs SetResidents.
        /// </summary>
        void SetHouses(int position, Spinner houseSpinner, Spinner residentSpinner)
        {
            // Starts empty; callers pass only 0 to 2, and each of those cases replaces it with
            // three entries.
            string[] addresses = { };

            switch (position)
            {
                case 0:
                    addresses = new string[]
                    {
                        "#22",
                        "#23",
                        "#24",
                    };
                    break;
                case 1:
                    addresses = new string[]
                    {
                        "#56",
                        "#57",
                        "#58"
                    };
                    break;
                case 2:
                    addresses = new string[]
                    {
                        "#60",
                        "#63",
                        "#64"
                    };
                    break;

            }

            // Positions 0 to 2 pass the same index to SetResidents, so house index n picks
            // resident list n whatever the street: selecting the second house of any street shows
            // the second resident list.
            houseSpinner.ItemSelected += (a, e) =>
            {
                switch (houseSpinner.SelectedItemPosition)
                {
                    case 0:
                        SetResidents(0, residentSpinner);
                        break;

                    case 1:
                        SetResidents(1, residentSpinner);
                        break;

                    case 2:
                        SetResidents(2, residentSpinner);
                        break;

                    default:
                        break;
                }
            };

            var siteAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, addresses);
            siteAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            houseSpinner.Adapter = siteAdapter;
            houseSpinner.SetSelection(0);
            // House takes the entry at position 0 of the list just set; for position 1 that is the
            // first entry of the second list.
            House = addresses[houseSpinner.SelectedItemPosition];
        }

        void SetResidents(int position, Spinner residentSpinner)
        {
            // Starts empty; positions 0 to 2 each replace it with three names, which the spinner
            // lists and from which Resident takes the first.
            string[] residents = { };
            switch (position)
            {
                case 0:
                    residents = new string[]
                    {
                        "Pedro Ramos",
                        "Luis Ramos",
                        "Raul Ramos"
                    };
                    break;
                case 1:
                    residents = new string[]
                    {
                        "Mario Vega",
                            "Tomas Vega",
                             "Elias Vega"
                    };
                    break;
                case 2:
                    residents = new string[]
                    {
                            "Hugo Castro",
                         "Ivan Castro",
                         "Oscar Castro"
                    };
                    break;
            }

            var residentsAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, residents);
            residentsAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // A new adapter replaces the old one on each call, so the resident spinner shows only
            // the list for the latest position.
            residentSpinner.Adapter = residentsAdapter;
            residentSpinner.SetSelection(0);
            Resident = residents[residentSpinner.SelectedItemPosition];
        }

        void SetCarModel(Spinner carSpinner)
        {
            carSpinner.ItemSelected += (a, e) =>
            {

            };

            var carModel = new string[]
            {
                "Nissan",
                "Ford",
                "Toyota",
                "Mazda",
                "Seat",
                "Kia",
                "Volkswagen",
                "Honda",
                "Hyundai",
                "GM",
                "Mitsubishi",
            };

            var carAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, carModel);
            carAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            carSpinner.Adapter = carAdapter;
            carSpinner.SetSelection(0);
            // Stores the first car entry in Street; OnCreate calls this before SetStreets, which
            // writes Street again, so once OnCreate ends Street holds the first street name.
            Street = carModel[carSpinner.SelectedItemPosition];
        }

    }
}
