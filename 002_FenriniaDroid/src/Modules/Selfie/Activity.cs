/*
 * Runs an optional selfie step. The camera button asks for storage and camera permissions, then
 * launches the system camera to write a new png file at FileUri. When the capture returns OK, the
 * file is compressed, and a preview with the image and save/cancel buttons replaces the ignore
 * option. Save and ignore both go to the Panel activity, while cancel restarts this screen fresh.
 * TakePicture sets FileUri before the camera starts, and the result handler and the preview both
 * read it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Plugin.Iconize.Droid.Controls;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Panel;
using Android.Support.V4.View;
using Com.Bumptech.Glide;
using Xdroid.Infrastructure;

namespace Fenrinia.Droid.Modules.Selfie
{
	[Android.App.Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class Activity : BaseActivity
	{
		public IconTextView icon;
		public ImageView image;
		public LinearLayout ignoreLayout;
		public LinearLayout buttonsLayout;
		public LinearLayout previewLayout;
		public Button save;
		public Button cancel;
		public Button ignore;
		public Button camera;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_selfie);

			image = FindViewById<ImageView>(Resource.Id.image_profile);
			// The image and both preview layouts start hidden until a photo has been taken.
			image.Visibility = ViewStates.Gone;

			previewLayout = FindViewById<LinearLayout>(Resource.Id.preview_layout);
			previewLayout.Visibility = ViewStates.Gone;

			buttonsLayout = FindViewById<LinearLayout>(Resource.Id.buttons_layout);
			buttonsLayout.Visibility = ViewStates.Gone;

			ignoreLayout = FindViewById<LinearLayout>(Resource.Id.ignore_layout);

			save = FindViewById<Button>(Resource.Id.save_button);
			cancel = FindViewById<Button>(Resource.Id.cancel_button);
			ignore = FindViewById<Button>(Resource.Id.ignore_button);

			camera = FindViewById<Button>(Resource.Id.take_picture_button);
			camera.Click += (a, e) =>
			{
				// OnResult is set before Request so the callback is in place when the answer
				// arrives. The camera opens only if ok is true.
				PermissionHelper.OnResult = (ok) =>
				{
					if (ok)
					{
						TakePicture();
					}
				};

				PermissionHelper.Request(new[]{ 
					Android.Manifest.Permission.WriteExternalStorage,
					Android.Manifest.Permission.Camera,
				});
			};

			save.Click += (a, e) =>
			{
				Intent intent = new Intent(this, typeof(Panel.Activity));
				StartActivity(intent);
			};

			cancel.Click += (a, e) =>
			{
				// A new instance replaces this one, which resets every view to its starting hidden
				// state and drops the previous photo.
				Intent intent = new Intent(this, typeof(Activity));
				StartActivity(intent);
				Finish();
			};

			ignore.Click += (a, e) =>
			{

				Intent intent = new Intent(this, typeof(Panel.Activity));
				StartActivity(intent);
			};
		}

		protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Request code 0 matches the one TakePicture passes, and a cancelled capture leaves
			// the screen unchanged.
			if (requestCode == 0)
			{
				if (resultCode == Result.Ok)
				{
					// The preview waits for compression at quality 70 so Glide loads the processed
					// file.
					await Xdroid.Infrastructure.FileHelper.CompressAndFixImageFile(FileUri, 70);
					ShowPreviewLayout();
				}
			}

		}

		public void TakePicture()
		{
			// Each capture gets a new file, so a retake does not overwrite the uri of the earlier
			// one.
			FileUri = Xdroid.Infrastructure.FileHelper.GetNewFileUri(this, "png");
			var intent = new Intent(MediaStore.ActionImageCapture);
			intent.PutExtra(MediaStore.ExtraOutput, FileUri);
			// ExtraOutput tells the camera app to save the full image at FileUri instead of
			// returning a thumbnail in the result intent.
			StartActivityForResult(intent, 0);
		}


		private void ShowPreviewLayout()
		{

			// The ignore option is removed once a photo exists, leaving save and cancel as the
			// only choices.
			ignore.Visibility = ViewStates.Gone;
			ignoreLayout.Visibility = ViewStates.Gone;
			previewLayout.Visibility = ViewStates.Visible;
			buttonsLayout.Visibility = ViewStates.Visible;
			image.Visibility = ViewStates.Visible;


			Glide
				.With(this)
				.Load(FileUri)
				.Into(image);
		}

	}
}
