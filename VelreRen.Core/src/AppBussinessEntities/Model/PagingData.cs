/*
 * Page position, page size and total item count of a search result.
 */
namespace AppBussinessEntities.Model
{
    public class PagingData
    {
        public int currentPageNo { get; set; }

        public int pageSize { get; set; }

        public int totalCount { get; set; }
    }
}
