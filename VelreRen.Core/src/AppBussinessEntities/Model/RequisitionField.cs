/*
 * A coded attribute value with a number, code, name and description, and a Title derived from
 * them.
 */
namespace AppBussinessEntities.Model
{
    public class RequisitionField
    {
        private string title;

        public string Description { get; set; }

        public string Number { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Title
        {
            get
            {
                if (!string.IsNullOrEmpty(this.title))
                {
                    return this.title;
                }

                // Prefers Description, falls back to Name and caches the result. For example, a
                // null Description with Name "A" gives "A", and later changes to either no longer
                // alter Title. If both are empty nothing is cached, so each read recomputes.
                this.title = string.IsNullOrEmpty(this.Description) ? this.Name : this.Description;
                return this.title;
            }

            set
            {
                this.title = value;
            }
        }
    }
}
