/*
 * Lets the user create or edit a business card kept as a JSON string in ApplicationStorage under
 * the key "BusinessCard". Prepare records whether a card was already stored, and the BusinessCard
 * getter loads it lazily from that key or starts an empty card. SaveCommand validates every field,
 * writes the card back and closes the screen, opening ProfileViewModel afterwards only when no
 * card existed before. ChangeImageCommand lets the user pick or take a photo into UserImage.
 */
using AppHelper;
using VelreRen.Core.Models;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.PictureChooser;
using Newtonsoft.Json;

namespace VelreRen.Core.ViewModels
{
    public class AccountViewModel : BaseViewModel
    {
        /// <summary>
        /// True when a card was already stored at Prepare time; decides whether saving also
        /// navigates to the profile.
        /// </summary>
        private bool isEditBussinessAccount;

        public AccountViewModel()
        {
            // The title is the base indexer's text for the key "BusinessCard".
            PageTitle = this[nameof(this.BusinessCard)];
        }

        public override void Prepare()
        {
            base.Prepare();

            if (ApplicationStorage.Contains(nameof(BusinessCard)))
                isEditBussinessAccount = true;
        }

        private byte[] userImage;

        public byte[] UserImage
        {
            get { return userImage; }
            set
            {
                userImage = value;
                RaisePropertyChanged(() => UserImage);
            }
        }
        private bool isTableRefresh;
        /// <summary>
        /// Set to true after every save attempt, valid or not, so bound views get a change
        /// notification each time.
        /// </summary>
        public bool IsTableRefresh
        {
            get { return isTableRefresh; }
            set
            {
                isTableRefresh = value;
                RaisePropertyChanged(() => IsTableRefresh);
            }
        }

        private BusinessCard businessCard;

        public BusinessCard BusinessCard
        {
            get
            {
                // Loaded once; after that the cached instance is returned, so edits made through
                // bindings persist until saved. A null or empty stored string gives a new blank
                // card.
                if (businessCard == null)
                {
                    var businessCardString = ApplicationStorage.Get<string>(nameof(BusinessCard));

                    if (!string.IsNullOrEmpty(businessCardString))
                    {
                        businessCard = JsonConvert.DeserializeObject<BusinessCard>(businessCardString);
                    }
                    else
                    {
                        businessCard = new BusinessCard();
                    }
                }

                return businessCard;
            }

            set
            {
                businessCard = value;
                RaisePropertyChanged(() => BusinessCard);
            }
        }

        private MvxCommand saveCommand;

        public IMvxCommand SaveCommand
        {
            get
            {
                saveCommand ??= new MvxCommand(OnSaveCommandExecuted);
                return saveCommand;
            }
        }

        private async void OnSaveCommandExecuted()
        {
            // On a failed check nothing is stored and the screen stays open, showing the error
            // messages IsValidForm set.
            if (IsValidForm())
            {
                string jsonString = JsonConvert.SerializeObject(BusinessCard);

                ApplicationStorage.AddOrUpdate(nameof(BusinessCard), jsonString);

                // Both branches close this screen; only a first-time save then navigates to
                // ProfileViewModel.
                if (isEditBussinessAccount)
                {
                    await NavigationServices.Close(this);
                }
                else
                {
                    await NavigationServices.Close(this);
                    await NavigationServices.Navigate<ProfileViewModel>();
                }
            }

            IsTableRefresh = true;
        }
        /// <summary>
        /// Each check runs without short-circuiting, so every field's error message is set or
        /// cleared in one pass. Name, Title and Department share the name rule, and Mobile is
        /// required while Telephone is not.
        /// </summary>
        private bool IsValidForm()
        {
            var isValid = true;
            if (UtilityMethods.IsValidName(BusinessCard.Name)) { BusinessCard.NameErrorMessage = string.Empty; }
            else { BusinessCard.NameErrorMessage = ApplicationLanguage.GetText("NameError"); isValid = false; }

            if (UtilityMethods.IsValidName(BusinessCard.Title)) { BusinessCard.TitleErrorMessage = string.Empty; }
            else { BusinessCard.TitleErrorMessage = ApplicationLanguage.GetText("TitleError"); isValid = false; }

            if (UtilityMethods.IsValidName(BusinessCard.Department)) { BusinessCard.DepartmentErrorMessage = string.Empty; }
            else { BusinessCard.DepartmentErrorMessage = ApplicationLanguage.GetText("DepartmentError"); isValid = false; }

            if (UtilityMethods.IsValidEmailId(BusinessCard.Email)) { BusinessCard.EmailErrorMessage = string.Empty; }
            else { BusinessCard.EmailErrorMessage = ApplicationLanguage.GetText("EmailError"); isValid = false; }

            if (UtilityMethods.IsValidInternationNumber(BusinessCard.Mobile)) { BusinessCard.MobileErrorMessage = string.Empty; }
            else { BusinessCard.MobileErrorMessage = ApplicationLanguage.GetText("MobileError"); isValid = false; }

            // Telephone is optional: an empty value passes and clears its error message.
            if (string.IsNullOrEmpty(BusinessCard.Telephone) || UtilityMethods.IsValidInternationNumber(BusinessCard.Telephone)) { BusinessCard.TelephoneErrorMessage = string.Empty; }
            else if (!string.IsNullOrEmpty(BusinessCard.Telephone))
            {
                BusinessCard.TelephoneErrorMessage = ApplicationLanguage.GetText("TelephoneError"); isValid = false;
            }

            return isValid;
        }

        private MvxCommand cancelCommand;

        public IMvxCommand CancelCommand
        {
            get
            {
                cancelCommand ??= new MvxCommand(OnCancelCommandExecuted);
                return cancelCommand;
            }
        }

        private async void OnCancelCommandExecuted()
        {
            await NavigationServices.Close(this);
        }

        private MvxCommand changeImageCommand;
        public IMvxCommand ChangeImageCommand
        {
            get
            {
                changeImageCommand ??= new MvxCommand(OnChangeImageCommandExecuted);
                return changeImageCommand;
            }
        }

        private async void OnChangeImageCommandExecuted()
        {
            // The dialog's result is the chosen button's text, so it is compared against the same
            // localized strings passed in; cancelling matches neither branch.
            var result = await MessageDialog.ShowOptionDialog(null, null, false, this["CancelAction"], this["ChoosefromLibrary"], this["TakePhoto"]);

            if (result == this["ChoosefromLibrary"])
            {
                // 500 is the largest pixel dimension and 90 the quality percent requested from the
                // MvvmCross picture chooser; the cancel callback is empty, so UserImage stays as
                // it was.
                Mvx.IoCProvider.Resolve<IMvxPictureChooserTask>().ChoosePictureFromLibrary(500, 90, (stream) =>
                {
                    UserImage = UtilityMethods.ToByteArray(stream);
                }, () =>
                {
                });
            }
            else if (result == this["TakePhoto"])
            {
                Mvx.IoCProvider.Resolve<IMvxPictureChooserTask>().TakePicture(500, 90, (stream) =>
                {
                    UserImage = UtilityMethods.ToByteArray(stream);
                }, () =>
                {
                });
            }

        }
    }
}
