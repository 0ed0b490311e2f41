/*
 * One facet group of a job search: its values and the named levels listed for it.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    public class FacetResult
    {
        public string id { get; set; }

        public List<FacetValueResult> facetValueResults { get; set; }

        public List<LevelList> levelList { get; set; }
    }
}
