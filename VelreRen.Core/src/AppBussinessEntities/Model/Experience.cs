/*
 * One work-history entry of a profile. EndDate is nullable and BeginDate is not, and
 * CurrentEmployer is a separate flag kept alongside them.
 */
namespace AppBussinessEntities.Model
{
    using System;

    public class Experience
    {
        public bool CurrentEmployer { get; set; }

        public string Number { get; set; }

        public string DisplaySequence { get; set; }

        public string OtherJobTitle { get; set; }

        public string Responsibility { get; set; }

        public DateTime? EndDate { get; set; }

        public string OtherEmployerName { get; set; }

        public DateTime BeginDate { get; set; }
    }
}
