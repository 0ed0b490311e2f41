/*
 * Models the JSON built from a SharePoint GetListItems SOAP reply for the categories list, with
 * one class per nesting level: soap:Envelope, soap:Body, GetListItemsResponse, GetListItemsResult,
 * listitems, rs:data and the z:row rows. JsonProperty names carry the XML prefixes, and the
 * unprefixed levels match by property name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BusinessLogicLayer
{
    public class SharepointCategory
    {
        /// <summary>
        /// With a single row, the XML-to-JSON conversion emits an object instead of an array; the
        /// converter reads either as the list.
        /// </summary>
        [JsonProperty("z:row")]
        [JsonConverter(typeof(SingleOrListConverter<SharepointCategoryItem>))]
        public List<SharepointCategoryItem> CategoiesItems { get; set; }
    }

    public class CategoryListitems
    {

        [JsonProperty("rs:data")]
        public SharepointCategory data { get; set; }
    }

    public class GetCategoryListItemsResult
    {
        public CategoryListitems listitems { get; set; }
    }

    public class GetCategoryListItemsResponse
    {
        public GetCategoryListItemsResult GetListItemsResult { get; set; }
    }

    public class CategorySoapBody
    {
        public GetCategoryListItemsResponse GetListItemsResponse { get; set; }
    }

    public class CategorySoapEnvelope
    {
        [JsonProperty("soap:Body")]
        public CategorySoapBody Body { get; set; }
    }

    public class SharepointCategoryListResponse
    {
        [JsonProperty("soap:Envelope")]
        public CategorySoapEnvelope Envelope { get; set; }
    }

    /// <summary>
    /// Filled from ows_ attributes after the prefix is stripped; string fields default to empty, so
    /// an absent attribute reads as "" rather than null, and CategoryLevel stays 0.
    /// </summary>
    public class SharepointCategoryItem
    {
        public string Rank { get; set; } = string.Empty;
        public string CategoryName { get; set; } = string.Empty;
        public string CategoryNameArabic { get; set; } = string.Empty;
        public string TaleoReferenceNo { get; set; } = string.Empty;
        public string CategoryLinks { get; set; } = string.Empty;
        public string CategoryLinksArabic { get; set; } = string.Empty;
        public double CategoryLevel { get; set; }
    }
}
