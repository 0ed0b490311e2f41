/*
 * One reference contact of a profile: name, title, company, phone, email and relationship. The
 * length of the relationship comes as two strings, a number and a description, alongside a
 * resource number.
 */
namespace AppBussinessEntities.Model
{
    public class Reference
    {
        public string ReferenceFirstName { get; set; }

        public string RelationshipLengthResourceNumber { get; set; }

        public string RelationshipLengthDescription { get; set; }

        public string ReferenceNumber { get; set; }

        public string ReferenceDisplaySequence { get; set; }

        public string Relationship { get; set; }

        public string ReferencePhoneNumber { get; set; }

        public string ReferenceTitle { get; set; }

        public string ReferenceLastName { get; set; }

        public string ReferenceEmailAddress { get; set; }

        public string ReferenceCompany { get; set; }

        public string RelationshipLengthNumber { get; set; }
    }
}
