/*
 * A batch of requisitions with its update time kept as a string.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    public class RequisitionResponse
    {
        public string TimeUpdated { get; set; }

        public List<Requisition> Requisitions { get; set; }
    }
}
