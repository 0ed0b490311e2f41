/*
 * Shows the user's business card, read as JSON from ApplicationStorage under "BusinessCard".
 * LoadData deserializes it, fills ProfileDetail with label and value pairs, then calls
 * CreateQRCode, which writes vCard text to QRCodeData. contactVisible decides in both places
 * whether mobile and telephone appear. The progress flag guards against overlapping loads, and the
 * actions command opens the account screen.
 */
using System;
using System.Collections.Generic;
using VelreRen.Core.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Playground.Core.Models;

namespace VelreRen.Core.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        byte[] userImage;
        string qrCodeData;
        string name;
        string serviceUrl;
        UserProfile currentProfile = new UserProfile();
        MvxObservableCollection<KeyValuePair<string, string>> profileDetail = new MvxObservableCollection<KeyValuePair<string, string>>();

        public ProfileViewModel()
        {
            PageTitle = this["BusinessCard"];
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        public void LoadData(bool contactVisible)
        {
            if(this.ProgressBarVisibility)
            {
                return;
            }

            this.ProgressBarVisibility = true;

            // Cleared before storage is read, so a missing card leaves the list empty rather than
            // still showing an earlier card.
            ProfileDetail.Clear();

            try
            {
               
                var jsonCard  = ApplicationStorage.Get<string>("BusinessCard");

                // This early return skips the reset at the end of the method, so the progress flag
                // is cleared here first.
                if(string.IsNullOrEmpty(jsonCard))
                {
                    this.ProgressBarVisibility = false;
                    return;
                }

                var card = JsonConvert.DeserializeObject<BusinessCard>(jsonCard);

                ProfileDetail.Add(new KeyValuePair<string, string>(this["NameLabel"], card.Name));
                ProfileDetail.Add(new KeyValuePair<string, string>(this["TitleLabel"], card.Title));
                ProfileDetail.Add(new KeyValuePair<string, string>(this["DepartmentLabel"], card.Department));
                ProfileDetail.Add(new KeyValuePair<string, string>(this["EmailLabel"], card.Email));
                // Without contactVisible only the name, title, department and email rows are
                // shown: four rows instead of six.
                if (contactVisible)
                {
                    ProfileDetail.Add(new KeyValuePair<string, string>(this["MobileLabel"], card.Mobile));
                    ProfileDetail.Add(new KeyValuePair<string, string>(this["TelephoneLabel"], card.Telephone));
                }

                // The QR text and Name are set only after all rows are added; an exception while
                // deserializing skips both and leaves their earlier values.
                CreateQRCode(card, contactVisible);
                Name = card.Name;
            }
            catch (Exception ex)
            {
                ShowAppDialog(ex.Message);
            }

            this.ProgressBarVisibility = false;
        }

        /// <summary>
        /// Builds vCard 3.0 text with \n line breaks. Placeholders fill in order: name, department
        /// as ORG, title, email and, with contactVisible, mobile and work telephone. Values are
        /// inserted as they are, and string.Format turns a null value into an empty field. A null
        /// card leaves QRCodeData unchanged.
        /// </summary>
        void CreateQRCode(BusinessCard card, bool contactVisible)
        {
            if(card != null)
            {
                if (contactVisible)
                {
                    string qrCodeFormat = "BEGIN:VCARD\nVERSION:3.0\nN:{0}\nORG:{1}\nTITLE:{2}\nEMAIL:{3}\nTEL; TYPE=voice,cell,pref:{4}\nTEL; TYPE=voice,work,pref:{5}\nEND:VCARD";

                    QRCodeData = string.Format(qrCodeFormat, card.Name, card.Department, card.Title, card.Email, card.Mobile, card.Telephone);
                }
                else
                {
                    string qrCodeFormat = "BEGIN:VCARD\nVERSION:3.0\nN:{0}\nORG:{1}\nTITLE:{2}\nEMAIL:{3}\nEND:VCARD";

                    QRCodeData = string.Format(qrCodeFormat, card.Name, card.Department, card.Title, card.Email);
                }
            }
        }

        /// <summary>
        /// Appends to the existing profile's list in place, so no CurrentProfile change
        /// notification is raised.
        /// </summary>
        public void UpdateProfile(UserProfileItem profileItem)
        {
            CurrentProfile.Profile.Add(profileItem);
        }

        public byte[] UserImage
        {
            get
            {
                return userImage;
            }
            set
            {
                userImage = value;
                RaisePropertyChanged(() => UserImage);
            }
        }

        public string QRCodeData
        {
            get
            {
                return qrCodeData;
            }

            set
            {
                qrCodeData = value;
                RaisePropertyChanged(() => QRCodeData);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string ServiceUrl
        {
            get
            {
                return serviceUrl;
            }

            set
            {
                serviceUrl = value;
                RaisePropertyChanged(() => ServiceUrl);
            }
        }

        public UserProfile CurrentProfile
        {
            get
            {
                return currentProfile;
            }

            set
            {
                currentProfile = value;
                RaisePropertyChanged(() => CurrentProfile);
            }
        }

        public MvxObservableCollection<KeyValuePair<string, string>> ProfileDetail
        {
            get
            {
                return profileDetail;
            }

            set
            {
                profileDetail = value;
                RaisePropertyChanged(() => ProfileDetail);
            }
        }

        MvxCommand actionsCommand;
        public IMvxCommand ActionsCommand
        {
            get
            {
                actionsCommand = actionsCommand ?? new MvxCommand(OnActionsCommandExecuted);
                return actionsCommand;
            }
        }
        /// <summary>
        /// Always opens the account screen, whereas Tab1's actions command chooses between this
        /// screen and that one.
        /// </summary>
        async void OnActionsCommandExecuted()
        {
            await NavigationServices.Navigate<AccountViewModel>();
        }
    }
}
