/*
 * A bindable contact card with six text fields, each paired with an error-message field. Every
 * setter stores its value and raises a change notification, so a bound form redraws that field or
 * its error. The constructor gives the six value fields empty strings but leaves all six error
 * messages null. A view can therefore tell "no error set" (null) apart from an empty entry.
 */
using AppBussinessEntities.Model;
using AppHelper;
using MvvmCross.ViewModels;

namespace VelreRen.Core.Models
{
    public class BusinessCard : MvxNotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Backing members are private auto-properties. Each public setter writes one and notifies
        /// on every assignment, even if the new value equals the old one.
        /// </summary>
        string name { get; set; }
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        string title { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        string department { get; set; }
        public string Department
        {
            get { return department; }
            set
            {
                department = value;
                RaisePropertyChanged(() => Department);
            }
        }

        string email { get; set; }
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        string mobile { get; set; }
        public string Mobile
        {
            get { return mobile; }
            set
            {
                mobile = value;
                RaisePropertyChanged(() => Mobile);
            }
        }

        string telephone { get; set; }
        public string Telephone
        {
            get { return telephone; }
            set
            {
                telephone = value;
                RaisePropertyChanged(() => Telephone);
            }
        }

        /// <summary>
        /// The error-message fields start as null because the constructor never sets them. They
        /// change only when a caller assigns a message.
        /// </summary>
        string nameErrorMessage { get; set; }
        public string NameErrorMessage
        {
            get { return nameErrorMessage; }
            set
            {
                nameErrorMessage = value;
                RaisePropertyChanged(() => NameErrorMessage);
            }
        }

        string titleErrorMessage { get; set; }
        public string TitleErrorMessage
        {
            get { return titleErrorMessage; }
            set
            {
                titleErrorMessage = value;
                RaisePropertyChanged(() => TitleErrorMessage);
            }
        }

        string departmentErrorMessage { get; set; }
        public string DepartmentErrorMessage
        {
            get { return departmentErrorMessage; }
            set
            {
                departmentErrorMessage = value;
                RaisePropertyChanged(() => DepartmentErrorMessage);
            }
        }

        string emailErrorMessage { get; set; }
        public string EmailErrorMessage
        {
            get { return emailErrorMessage; }
            set
            {
                emailErrorMessage = value;
                RaisePropertyChanged(() => EmailErrorMessage);
            }
        }

        string mobileErrorMessage { get; set; }
        public string MobileErrorMessage
        {
            get { return mobileErrorMessage; }
            set
            {
                mobileErrorMessage = value;
                RaisePropertyChanged(() => MobileErrorMessage);
            }
        }

        string telephoneErrorMessage { get; set; }
        public string TelephoneErrorMessage
        {
            get { return telephoneErrorMessage; }
            set
            {
                telephoneErrorMessage = value;
                RaisePropertyChanged(() => TelephoneErrorMessage);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Writes the backing members directly, so no change notifications fire during
        /// construction. Each value field starts as "" rather than null, so string calls on a fresh
        /// card do not meet null.
        /// </summary>
        public BusinessCard()
        {
            name = "";
            title = "";
            department = "";
            email = "";
            mobile = "";
            telephone = "";
        }
        #endregion
    }
}
