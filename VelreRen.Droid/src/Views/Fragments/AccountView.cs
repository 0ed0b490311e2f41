/*
 * Shows the account screen in TabsRootViewModel's frame container and lets the user change their
 * profile photo. Tapping the photo area runs ChangeImageCommand at once below Android 6.0, or when
 * the camera and storage permissions are both held; otherwise it asks for both, and
 * OnRequestPermissionsResult runs the command once they are granted. The photo lives in
 * UserProfile.png. OnStart reads it into ViewModel.UserImage, and the PropertyChanged handler
 * writes each new UserImage back to that file.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V4.Content;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android;
using MvvmCross;
using Refractored.Controls;
using VelreRen.Droid.Helper;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// Fades in and out for enter, exit and both pop animations; the true argument adds the
    /// fragment to the back stack, so Back returns to the previous screen.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.fade_in, Resource.Animation.fade_out,
        Resource.Animation.fade_in, Resource.Animation.fade_out)]
    [Register("AccountView")]
    public class AccountView : BaseFragment<AccountViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_account;

        /// <summary>
        /// Looked up in OnCreateView; nothing else in this class reads it.
        /// </summary>
        CircleImageView imageProfile;

        /// <summary>
        /// Both permissions the photo change needs, requested together so one dialog result covers
        /// both.
        /// </summary>
        private readonly string[] AppPermissions = { Manifest.Permission.WriteExternalStorage, Manifest.Permission.Camera };
        /// <summary>
        /// Request code passed to RequestPermissions and matched again in
        /// OnRequestPermissionsResult.
        /// </summary>
        private const int requestPermissionsConst = 0;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Set on the host activity's window, so the window resizes for the soft keyboard and
            // stays that way until something else changes the mode.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            imageProfile = view.FindViewById<CircleImageView>(Resource.Id.imageProfile);

            var rlProfileImage = view.FindViewById<RelativeLayout>(Resource.Id.rlProfileImage);
            rlProfileImage.Click += delegate
            {
                // Runtime permissions exist only from API 23 (M); on older versions they are
                // granted at install, so the command runs directly.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    if (ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.WriteExternalStorage)
                        == Android.Content.PM.Permission.Granted
                        && ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.Camera)
                        == Android.Content.PM.Permission.Granted)
                    {
                        ViewModel.ChangeImageCommand.Execute();
                    }
                    else
                    {
                        // Shows the system dialog; the answer comes back to this fragment's
                        // OnRequestPermissionsResult with request code 0.
                        RequestPermissions(AppPermissions, requestPermissionsConst);
                    }
                }
                else
                {
                    ViewModel.ChangeImageCommand.Execute();
                }

            };

            // Keeps the saved photo in step with the view model: every UserImage change is written
            // to UserProfile.png, once however often the view is made.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // A null result leaves UserImage as it was.
            byte[] imageBytes = PCLStorageUtility.GetByteDataFromFile("UserProfile.png");
            if (imageBytes != null)
            {
                // Runs on each OnStart, so coming back from another screen reloads the saved
                // photo.
                ViewModel.UserImage = imageBytes;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, String[] permissions, Permission[] grantResults)
        {
            // Only request code 0 is handled; any other code does nothing.
            switch (requestCode)
            {
                case requestPermissionsConst:
                    {
                        // If request is cancelled, the result arrays are empty.  
                        if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                        {
                            // Only the first result is checked above, so both permissions are
                            // checked again here; if one was granted and the other denied, nothing
                            // runs and no toast is shown.
                            if (ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.WriteExternalStorage)
                        == Android.Content.PM.Permission.Granted
                        && ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.Camera)
                        == Android.Content.PM.Permission.Granted)
                            {
                                ViewModel.ChangeImageCommand.Execute();
                            }
                            break;
                        }
                        else
                        {
                            // Reached when the request was cancelled (empty results) or the first
                            // permission was denied.
                            Toast.MakeText(Activity, "Permission Not Granted", ToastLength.Short).Show();
                                break;
                        }
                    }
            }
        }

        /// <summary>
        /// Matches the property by the literal string "UserImage"; renaming the view-model property
        /// without this string would stop the file from being written.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "UserImage")
            {
                byte[] imageBytes = ViewModel.UserImage;
                // Overwrites UserProfile.png with the new bytes; ProfileView reads the same file
                // in its OnStart, so both screens share the photo through it.
                PCLStorageUtility.PCLCreateFile("UserProfile.png", imageBytes);
            }
        }
    }
}
