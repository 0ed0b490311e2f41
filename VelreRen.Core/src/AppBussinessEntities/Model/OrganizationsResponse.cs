/*
 * A list of organizations as RequisitionField items, with an update time kept as a string.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    public class OrganizationsResponse
    {
        public string TimeUpdated { get; set; }

        public List<RequisitionField> Organizations { get; set; }
    }
}
