/*
 * Collects a description and photos for a new suggestion and posts them to the server. Photos come
 * from the camera or a gallery chooser after a permission request, and each result is processed
 * and added to the image adapter. Sending first validates the form, then uploads each image and
 * collects the server file names. It then posts the description with those names. If no photos
 * were added, a dialog asks whether to send anyway, and its yes button starts the post.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xdroid.Infrastructure;
using Fenrinia.Core;
using Fenrinia.Droid.Core;
using Fenrinia.Modules.Suggestions;

namespace Fenrinia.Droid.Modules.Suggestions.New
{
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        /// <summary>
        /// Holds the chosen local image URIs, which PostSuggestionRequest reads in order to upload
        /// them.
        /// </summary>
        private Adapter Adapter;

        private EditText DescriptionView;
        private Android.Support.Design.Widget.TextInputLayout DescriptionLayout;  

        private bool ValidateForm()
        {
            // Only a truly empty string fails this check, so text made only of spaces passes.
            if (DescriptionView.Text == string.Empty)
            {
                DescriptionLayout.Error = GetText(Resource.String.requiredDescription);
                DescriptionLayout.ErrorEnabled = true;
                return false;
            }

            // With no images the method returns false, so the click handler does not post. The
            // post then happens only through the dialog's yes button, while no shows a toast
            // asking the user to choose an image.
            if (Adapter.ItemCount == 0)
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle(GetText(Resource.String.titleSuggestions));
                alert.SetMessage(GetText(Resource.String.suggestionWithoutImages));
                alert.SetPositiveButton(GetText(Resource.String.yes), async (sender, e) => {
                    // Closes the screen only when posting succeeded; a failure keeps the form
                    // and its error alert.
                    if (await PostSuggestionRequest())
                        Finish();
                });
                alert.SetNegativeButton(GetText(Resource.String.no), (sender, e) => {
                    Toast.MakeText(this, GetText(Resource.String.titleChooseSuggestionImage), ToastLength.Short).Show();
                });
                alert.Show();
                return false;
            }
            return true;
        }

        private async void PostSuggestionRequest_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                // The returned bool is not used here, because the request's own callbacks already
                // handle success and failure.
                await PostSuggestionRequest();
            }
        }

        private async Task<bool> PostSuggestionRequest()
        {
            // A progress dialog covers the screen during the uploads and the post.
            ShowDialog(GetText(Resource.String.sendingSuggestion));

            var imageUris = new List<string>();

            // Uploads run one after another in list order, each awaited before the next. A
            // successful upload adds its server file name. A failed one shows an alert and adds
            // nothing, and the loop carries on, so the post holds only the names that uploaded.
            foreach (var imageUri in Adapter.ImageUris)
            {
                await new Fenrinia.Core.ImageUploadRequest(FileHelper.GetStreamFromUri(imageUri))
                {
                    OK = response => {
                        imageUris.Add(response.FileName);
                    },

                    KO = error => {
                        ShowAlert("Error", error, "");
                    }
                }
                .Upload();
            }

            // The description is sent exactly as typed, without trimming.
            var postModel = new PostModel
            {
                Description = DescriptionView.Text,
                Images = imageUris
            };

            // Posts to "api/resident/suggestions" and returns whatever Load reports. On success
            // the raw reply goes through Cook, a toast confirms and the screen closes. On failure
            // the progress dialog is closed and an alert shows the error.
            return await new WebApiRequest<Raw>("api/resident/suggestions", postModel, "POST")
            {
                OK = raw => {
                    raw.Cook();
                    Toast.MakeText(this, GetText(Resource.String.suggestionSucessfulSended), ToastLength.Long).Show();
                    Finish();
                },

                KO = error =>
                {
                    DismissDialog();
                    ShowAlert("Error", error, "");
                }
            }
            .Load();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ActivityNew);

            var toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.toolbarNew);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.titleNewSuggestion);

            var buttonSend       = FindViewById<Button>(Resource.Id.buttonSend);
            var buttonTakePhoto  = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fabTakePhoto);
            var buttonSearchPhoto = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fabSearchPhoto);

            DescriptionView = FindViewById<EditText>(Resource.Id.editDescription);
            DescriptionLayout = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.descriptionLayout);
            
            DescriptionView.SetSingleLine(false);
            // The input type replaces the one SetSingleLine set, so it keeps the text class and
            // the multi-line flag along with autocorrect.
            DescriptionView.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine | Android.Text.InputTypes.TextFlagAutoCorrect;

            buttonSend.Click += PostSuggestionRequest_Click;

            buttonTakePhoto.Click += (sender, e) =>
            {
                // The callback is set before the request so that the permission result reaches it,
                // and each tap replaces the previous callback. Camera capture asks for both
                // storage write and camera permission.
                PermissionHelper.OnResult = ok => { if (ok) TakePicture(); };
                PermissionHelper.Request(Android.Manifest.Permission.WriteExternalStorage,
                                     Android.Manifest.Permission.Camera);
            };

            buttonSearchPhoto.Click += (sender, e) =>
            {
                // The gallery path asks only for storage write, and SelectPicture then checks read
                // permission itself.
                PermissionHelper.OnResult = ok => { if (ok) SelectPicture(); };
                PermissionHelper.Request(Android.Manifest.Permission.WriteExternalStorage);
            };

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewImages);
            // The chosen images scroll in a single horizontal row.
            recyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this) { Orientation = Android.Support.V7.Widget.LinearLayoutManager.Horizontal });
            recyclerView.HorizontalScrollBarEnabled = true;

            Adapter = new Adapter(this);

            var emptyView = FindViewById<TextView>(Resource.Id.emptyView);
            emptyView.Text = GetText(Resource.String.helpMessageToNewSuggestion);
            recyclerView.SetEmptyView(emptyView);

            recyclerView.SetAdapter(Adapter);
        }

        /// <summary>
        /// Stores a new .png file address in FileUri and asks the camera app to write the photo
        /// there. Request code 0 lets OnActivityResult recognise the reply.
        /// </summary>
        void TakePicture()
        {
            FileUri = FileHelper.GetNewFileUri(this, "png");
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, FileUri);
            StartActivityForResult(intent, 0);
        }

        void SelectPicture()
        {
            // Without read permission a toast explains why and no chooser opens.
            if (CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted) 
            {
                Android.Widget.Toast.MakeText(this, Resource.String.requiredPermissionToReadImage, ToastLength.Long).Show();
                return;
            }

            // Any image type may be picked through a chooser, and request code 1 marks the reply.
            var intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(intent, GetText(Resource.String.titleChooseSuggestionImage)), 1);
        }

        /// <summary>
        /// Shows a progress dialog and then branches on the request code together with an Ok
        /// result. Code 0 passes the camera file in FileUri and the value 70 to
        /// CompressAndFixImageFile, then adds it to the adapter. The dialog is dismissed at the
        /// end.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            ShowDialog(GetText(Resource.String.processingImage));
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Canceled)
            {
                DismissDialog();
            }

            if (requestCode == 0 && resultCode == Result.Ok)
            {
                await FileHelper.CompressAndFixImageFile(FileUri, 70);
                Adapter.AddImage(FileUri);
            }
            else if (requestCode == 1 && resultCode == Result.Ok)
            {
                // A picked image is first copied into a new local .png file, so FileUri points at
                // a file this app created before that file is processed and added.
                FileUri = FileHelper.GetNewFileUri(this, "png");
                await FileHelper.CopyFile(data.Data, FileUri);
                await FileHelper.CompressAndFixImageFile(FileUri, 70);
                Adapter.AddImage(FileUri);
            }

            DismissDialog();
        }
    }
}
