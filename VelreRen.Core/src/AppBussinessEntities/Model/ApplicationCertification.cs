/*
 * Holds one certification entry of an applicant profile. ExpirationDate may be null, while
 * DateReceived cannot be null and stays DateTime.MinValue when never assigned.
 */
namespace AppBussinessEntities.Model
{
    using System;

    public class ApplicationCertification
    {
        public string No { get; set; }

        public string IssuingOrganization { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public string DisplaySequence { get; set; }

        public string OtherCertificationName { get; set; }

        public DateTime DateReceived { get; set; }

        public string NumberId { get; set; }
    }
}
