/*
 * One value inside a facet, with quantity held as a string and level as an int.
 */
namespace AppBussinessEntities.Model
{
    public class FacetValueResult
    {
        public string id { get; set; }

        public string text { get; set; }

        public string quantity { get; set; }

        public int level { get; set; }
    }
}
