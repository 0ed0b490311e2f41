/*
 * One job opening with plain text and date fields and many multi-valued attributes, each a list of
 * RequisitionField. RequisitionFilter derives from this class and reuses the same lists as search
 * criteria, replacing them when its filter properties are set.
 */
namespace AppBussinessEntities.Model
{
    using System;
    using System.Collections.Generic;

    public class Requisition
    {
        public DateTime OpenDate { get; set; }

        public string ContestNumber { get; set; }

        public string DescriptionExternalHTML { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// CloseDate may be null; OpenDate cannot.
        /// </summary>
        public DateTime? CloseDate { get; set; }

        /// <summary>
        /// Every list property starts as an empty list, so readers can enumerate it without a null
        /// check unless a caller assigns null.
        /// </summary>
        public List<RequisitionField> Salary { get; set; } = new List<RequisitionField>();

        public string Number { get; set; }

        public List<RequisitionField> Organization { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> PrimaryLocation { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> JobLevel { get; set; } = new List<RequisitionField>();

        public string CorrespondenceEmail { get; set; }

        public List<RequisitionField> JobField { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> EducationLevel { get; set; } = new List<RequisitionField>();

        public string ExternalQualificationHTML { get; set; }

        public List<RequisitionField> RequiredNationality { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> SpecialNeeds { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> JobSchedule { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> JobType { get; set; } = new List<RequisitionField>();

        /// <summary>
        /// HotJob is a plain flag, while HotsJobs below holds coded entries; RequisitionFilter sets
        /// both for UrgentJob.
        /// </summary>
        public bool HotJob { get; set; }

        public List<RequisitionField> EmployeeStatus { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> FeaturedJobs { get; set; } = new List<RequisitionField>();

        public List<RequisitionField> HotsJobs { get; set; } = new List<RequisitionField>();

        public string RecruiterOwnerName { get; set; }
    }
}
