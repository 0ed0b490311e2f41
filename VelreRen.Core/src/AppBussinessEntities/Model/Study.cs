/*
 * One education entry of a profile. StartDate and GraduationDate cannot be null, while Graduated
 * and GraduationDateProjected are strings. Study level comes as a number and description pair, and
 * StudyApplication is untyped.
 */
namespace AppBussinessEntities.Model
{
    using System;

    public class Study
    {
        public string OtherCourseTitle { get; set; }

        public object StudyApplication { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime GraduationDate { get; set; }

        public string Number { get; set; }

        public string DisplaySequence { get; set; }

        public string OtherInstitutionName { get; set; }

        public string Graduated { get; set; }

        public string StudyLevelDescription { get; set; }

        public string GraduationDateProjected { get; set; }

        public string StudyLevelNumber { get; set; }
    }
}
