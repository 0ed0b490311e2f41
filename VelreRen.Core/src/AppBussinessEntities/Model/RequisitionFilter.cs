/*
 * Turns search choices into Requisition criteria. Setting one of the CodeTypeStatus properties
 * maps the status through GetRequisitionField to a single field whose Number is a CodeType code,
 * then stores that one-item list in the matching inherited list. Filter also drives
 * IsFilterEnabled, and UrgentJob sets HotJob as well. The setters only assign and never clear, so
 * lists set by an earlier value stay in place.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// GetRequisitionField maps ten of these to CodeType codes and returns null for None and
    /// AllJobs.
    /// </summary>
    public enum CodeTypeStatus
    {
        Yes,

        No,

        None,

        Volunteer,

        Scholarship,

        EntryLevel,

        Experienced,

        FreshGraduates,

        AllJobs,

        UrgentJob,

        UAENationality,

        AnyNationality
    }

    public class RequisitionFilter : Requisition
    {
        private CodeTypeStatus onlyFeaturedJob = CodeTypeStatus.None;
        private CodeTypeStatus forPeopleOfDetermination = CodeTypeStatus.None;
        private CodeTypeStatus filter = CodeTypeStatus.None;

        /// <summary>
        /// Builds a new field on each call with only Number set; for example, FreshGraduates gives
        /// Number "2". Code, Name and Description stay null, so Title on the field is null as well.
        /// </summary>
        private RequisitionField GetRequisitionField(CodeTypeStatus status)
        {
            switch (status)
            {
                case CodeTypeStatus.Yes:
                    return new RequisitionField()
                    {
                        Number = CodeType.Yes
                    };

                case CodeTypeStatus.No:
                    return new RequisitionField()
                    {
                        Number = CodeType.No
                    };

                case CodeTypeStatus.EntryLevel:
                    return new RequisitionField()
                    {
                        Number = CodeType.EntryLevel
                    };

                case CodeTypeStatus.Experienced:
                    return new RequisitionField()
                    {
                        Number = CodeType.Experienced
                    };

                case CodeTypeStatus.FreshGraduates:
                    return new RequisitionField()
                    {
                        Number = CodeType.FreshGraduates
                    };

                case CodeTypeStatus.Scholarship:
                    return new RequisitionField()
                    {
                        Number = CodeType.Scholarship
                    };

                case CodeTypeStatus.Volunteer:
                    return new RequisitionField()
                    {
                        Number = CodeType.Volunteer
                    };

                case CodeTypeStatus.AnyNationality:
                    return new RequisitionField()
                    {
                        Number = CodeType.AnyNationality
                    };

                case CodeTypeStatus.UAENationality:
                    return new RequisitionField()
                    {
                        Number = CodeType.UAENationality
                    };

                case CodeTypeStatus.UrgentJob:
                    return new RequisitionField()
                    {
                        Number = CodeType.UrgentJob
                    };

                // None and AllJobs land here. Callers wrap the null in a list, which gives a
                // one-item list holding null rather than an empty list.
                default:
                    return null;
            }
        }

        public bool IsFilterEnabled { get; set; }

        public SortbyType SortbyType { get; set; }

        /// <summary>
        /// Descending unless changed. SortbyType has no initializer, so it starts at PostingDate,
        /// its first member.
        /// </summary>
        public OrderByType OrderByType { get; set; } = OrderByType.Descending;

        public CodeTypeStatus Filter
        {
            get
            {
                return this.filter;
            }

            set
            {
                this.filter = value;
                // Set before the branches, so any status enables filtering. Only AllJobs turns it
                // back off below; None, Yes and No leave it on without assigning any list.
                this.IsFilterEnabled = true;
                // Built before the value is checked; for AllJobs it holds one null and is then
                // dropped.
                List<RequisitionField> requisitionFields = new List<RequisitionField> { this.GetRequisitionField(value) };
                // EntryLevel goes to JobLevel, the four type statuses go to JobType, the two
                // nationality statuses go to RequiredNationality, and UrgentJob goes to HotsJobs.
                // For example, Volunteer leaves JobType as one field with Number "6". Setting
                // EntryLevel and then Volunteer keeps both JobLevel and JobType set.
                if (this.filter == CodeTypeStatus.EntryLevel)
                {
                    this.JobLevel = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.Volunteer)
                {
                    this.JobType = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.Scholarship)
                {
                    this.JobType = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.Experienced)
                {
                    this.JobType = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.FreshGraduates)
                {
                    this.JobType = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.AnyNationality)
                {
                    this.RequiredNationality = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.UAENationality)
                {
                    this.RequiredNationality = requisitionFields;
                }
                else if (this.filter == CodeTypeStatus.UrgentJob)
                {
                    this.HotsJobs = requisitionFields;
                    // Once true it stays true, because no other branch resets HotJob.
                    this.HotJob = true;
                }
                else if (this.filter == CodeTypeStatus.AllJobs)
                {
                    // Disables filtering but keeps any lists set by earlier values.
                    this.IsFilterEnabled = false;
                }
            }
        }

        public CodeTypeStatus OnlyFeaturedJob
        {
            get
            {
                return this.onlyFeaturedJob;
            }

            set
            {
                this.onlyFeaturedJob = value;
                // Replaces FeaturedJobs with one item on every set: Yes gives Number "1", while
                // None or AllJobs store a list holding a single null.
                List<RequisitionField> featuredJobsList = new List<RequisitionField> { this.GetRequisitionField(value) };
                this.FeaturedJobs = featuredJobsList;
            }
        }

        public CodeTypeStatus ForPeopleOfDetermination
        {
            get
            {
                return this.forPeopleOfDetermination;
            }

            set
            {
                this.forPeopleOfDetermination = value;
                // Follows the same pattern for SpecialNeeds; for example, No gives one field with
                // Number "2".
                List<RequisitionField> specialNeedsList = new List<RequisitionField> { this.GetRequisitionField(value) };
                this.SpecialNeeds = specialNeedsList;
            }
        }
    }
}
