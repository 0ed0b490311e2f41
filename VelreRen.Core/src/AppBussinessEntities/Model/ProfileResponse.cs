/*
 * Applicant profile in a flat shape: plain strings for contact data, ResponseCode lists for coded
 * choices such as gender or nationality, and nested lists for certifications, experience, studies
 * and references. A computed Name joins the first and last name.
 */
namespace AppBussinessEntities.Model
{
    using System;
    using System.Collections.Generic;

    public class ProfileResponse
    {
        /// <summary>
        /// Typed as object, so whatever value is assigned is held untyped and readers must check
        /// and cast it.
        /// </summary>
        public object MobOSPro { get; set; }

        public string Address { get; set; }

        public string MobilePhone { get; set; }

        public object MiddleInitial { get; set; }

        public string Number { get; set; }

        public string FirstName { get; set; }

        public object ZipCode { get; set; }

        public object Address2 { get; set; }

        public string City { get; set; }

        public string EmailAddress { get; set; }

        public object HomePhone { get; set; }

        /// <summary>
        /// Each coded field is a list of ResponseCode, so one field can carry several codes or
        /// none.
        /// </summary>
        public List<ResponseCode> BloodGroup { get; set; }

        public List<ResponseCode> ExpYears { get; set; }

        public List<ResponseCode> Gender { get; set; }

        public List<ApplicationCertification> ApplicationCertifications { get; set; }

        public List<ResponseCode> TimesToCall { get; set; }

        public List<ResponseCode> CountryOfResidence { get; set; }

        public DateTime Birthday { get; set; }

        public List<ResponseCode> QuestionAnswers { get; set; }

        public List<Experience> Experiences { get; set; }

        public List<ResponseCode> Religion { get; set; }

        public string LastName { get; set; }

        public List<ResponseCode> Title { get; set; }

        public List<ResponseCode> CurrentMonthlySalaryInAED { get; set; }

        public List<ResponseCode> DisabilityDegree { get; set; }

        public List<ResponseCode> Nationality { get; set; }

        public List<ResponseCode> Proficiency { get; set; }

        public List<Study> Studies { get; set; }
        public List<ResponseCode> WorkOrStudy { get; set; }

        public List<ResponseCode> MaritalStatus { get; set; }

        public List<ResponseCode> EnglishLanguageProficiency { get; set; }

        /// <summary>
        /// Interpolation turns a null part into an empty string, so a null FirstName with LastName
        /// "X" gives " X" with a leading space.
        /// </summary>
        public string Name => $"{this.FirstName} {this.LastName}";

        public List<Reference> References { get; set; }

        public List<ResponseCode> EmploymentNoticePeriod { get; set; }
    }

    /// <summary>
    /// Holds only a code string; the profile's coded fields keep their choices as lists of these.
    /// </summary>
    public class ResponseCode
    {
        public string Code { get; set; }
    }
}
