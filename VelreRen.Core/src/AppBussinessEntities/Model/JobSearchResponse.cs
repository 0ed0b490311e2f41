/*
 * Result of one job search: the matching rows, facet groups, paging counts, a query string, the
 * offered languages and a career-section availability flag.
 */
namespace AppBussinessEntities.Model
{
    using System.Collections.Generic;

    public class JobSearchResponse
    {
        public List<RequisitionList> requisitionList { get; set; }

        public List<FacetResult> facetResults { get; set; }

        public PagingData pagingData { get; set; }

        public string queryString { get; set; }

        public bool careerSectionUnAvailable { get; set; }

        public List<SupportedLanguage> supportedLanguages { get; set; }
    }
}
