/*
 * A single-valued view of a job opening: where Requisition holds lists of RequisitionField, this
 * class holds one field per attribute, plus a FromRashid flag. The enums after it name the sort
 * keys, the sort direction and the filterable attribute lists.
 */
namespace AppBussinessEntities.Model
{
    using System;

    public class RequisitionItem
    {
        /// <summary>
        /// Unlike in Requisition, nothing here is initialized, so each field property may be null.
        /// </summary>
        public RequisitionField Salary { get; set; }

        public RequisitionField Organization { get; set; }

        public RequisitionField PrimaryLocation { get; set; }

        public RequisitionField JobLevel { get; set; }

        public DateTime OpenDate { get; set; }

        public string ContestNumber { get; set; }

        public string DescriptionExternalHTML { get; set; }

        public string Title { get; set; }

        public RequisitionField JobField { get; set; }

        public RequisitionField EducationLevel { get; set; }

        public RequisitionField RequiredNationality { get; set; }

        public DateTime? CloseDate { get; set; }

        public RequisitionField SpecialNeeds { get; set; }

        public RequisitionField JobSchedule { get; set; }

        public RequisitionField JobType { get; set; }

        public string Number { get; set; }

        public string CorrespondenceEmail { get; set; }

        public RequisitionField EmployeeStatus { get; set; }

        public RequisitionField FeaturedJobs { get; set; }

        public string ExternalQualificationHTML { get; set; }

        public bool HotJob { get; set; }

        public string RecruiterOwnerName { get; set; }

        public bool FromRashid { get; set; }
    }

    public enum SortbyType
    {
        PostingDate,

        Relavancy,

        JobTitle
    }

    public enum OrderByType
    {
        Ascending,

        Descending
    }

    /// <summary>
    /// Members follow the list properties of Requisition by name; HotJobs corresponds to the list
    /// spelled HotsJobs there. Nothing in this code links the two besides the names.
    /// </summary>
    public enum FilterPropertyType
    {
        Salary, 

        Organization,

        PrimaryLocation,

        JobLevel,

        JobField,

        EducationLevel,

        RequiredNationality,

        SpecialNeeds,

        JobSchedule,

        JobType,

        EmployeeStatus,

        FeaturedJobs,

        HotJobs
    }
}
