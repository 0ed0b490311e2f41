/*
 * One row of a job search result: job id, contest number and title, per-job flags for cart, draft,
 * applied and reapply state, a submission status, the row's columns as strings, and untyped
 * location columns.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    public class RequisitionList
    {
        public bool hotJob { get; set; }
        public bool addedToJobCart { get; set; }
        public bool draft { get; set; }
        public bool alreadyAppliedOn { get; set; }
        public bool toReApply { get; set; }
        public string jobId { get; set; }
        public string contestNo { get; set; }
        public List<string> column { get; set; }
        public int linkedColumn { get; set; }
        public List<object> locationsColumns { get; set; }
        public string submissionStatus { get; set; }
        public string jobTitle { get; set; }
    }
}
