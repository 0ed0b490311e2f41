/*
 * Contact Us screen. At construction it sets the localised description and title, then reads the
 * embedded ContactUs.json resource into a list of contact items sorted by their sort value.
 * Selecting an item opens that item's fullUrl through the application manager.
 */
using AppBussinessEntities.Model;
using AppHelper;
using VelreRen.Core.Models;
using MvvmCross.Commands;
using Playground.Core.Models;
using System.Collections.Generic;
using MvvmCross.Plugins.Core;
using BusinessLogicLayer;
using MvvmCross;
using Newtonsoft.Json;
using System.IO;
using System.Linq;

namespace VelreRen.Core.ViewModels
{
    public class ContactUsViewModel : BaseViewModel
    {
        string _description;
        List<ContactUsItem> _contactUsList;

        public ContactUsViewModel()
        {
            Description = this["CONTACT_US_DESCRIPTION"];
            PageTitle = this["ContactUs"];
            // The JSON is an embedded resource found by its full manifest name; if the name
            // doesn't match, the stream is null and StreamReader throws, so construction fails.
            using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("VelreRen.Core.Data.ContactUs.json")))
            {
                // OrderBy sorts ascending by sort and keeps file order when sort values are equal.
                ContactUsList = JsonConvert.DeserializeObject<List<ContactUsItem>>(reader.ReadToEnd()).OrderBy(x => x.sort).ToList();
            }
        }

        #region NavigationMethods

        public override void Prepare()
        {
            base.Prepare();
        }

        #endregion

        #region Bindable Properties
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public List<ContactUsItem> ContactUsList
        {
            get
            {
                return _contactUsList;
            }
            set
            {
                _contactUsList = value;
                RaisePropertyChanged(() => ContactUsList);
            }
        }
        #endregion

        #region ICommand Methods

        IMvxCommand _selectedCommand;
        public IMvxCommand SelectedCommand =>
                    _selectedCommand ??
                    (_selectedCommand = new MvxCommand<ContactUsItem>(OnSelectedCommandExecuted));

        /// <summary>
        /// Hands the item's fullUrl to the platform application manager, which does the opening.
        /// </summary>
        private void OnSelectedCommandExecuted(ContactUsItem param)
        {
            ApplicationManager.Open(param.fullUrl);
        } 
        #endregion
    }
}
