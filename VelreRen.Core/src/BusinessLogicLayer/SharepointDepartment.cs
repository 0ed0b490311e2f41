/*
 * Mirrors the category models for the employers list, using separate class names so that rs:data
 * resolves to SharepointDepartment. ServiceManager.GetEmployers reads
 * Envelope.Body.GetListItemsResponse.GetListItemsResult.listitems.data from this chain, and the
 * z:row converter accepts either a single row object or an array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BusinessLogicLayer
{
    public class SharepointDepartment
    {
        [JsonProperty("z:row")]
        [JsonConverter(typeof(SingleOrListConverter<SharepointDepartmentItem>))]
        public List<SharepointDepartmentItem> DepartmentItems { get; set; }
    }

    public class Listitems
    {

        [JsonProperty("rs:data")]
        public SharepointDepartment data { get; set; }
    }

    public class GetListItemsResult
    {
        public Listitems listitems { get; set; }
    }

    public class GetListItemsResponse
    {
        public GetListItemsResult GetListItemsResult { get; set; }
    }

    public class SoapBody
    {
        public GetListItemsResponse GetListItemsResponse { get; set; }
    }

    public class SoapEnvelope
    {
        [JsonProperty("soap:Body")]
        public SoapBody Body { get; set; }
    }

    public class SharepointDepartmentListResponse
    {
        [JsonProperty("soap:Envelope")]
        public SoapEnvelope Envelope { get; set; }
    }

    /// <summary>
    /// String fields default to empty, so an absent attribute reads as ""; JobCount stays 0 and
    /// Name stays null when absent.
    /// </summary>
    public class SharepointDepartmentItem
    {
        public string ID { get; set; } = string.Empty;
        public string Rank { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Falls back to Title when no non-empty value was set: with Title "T1" and an empty or
        /// missing EmployerName attribute, the getter returns "T1".
        /// </summary>
        public string EmployerName
        {
            get
            {
                return string.IsNullOrEmpty(_employerName) ? Title : _employerName;
            }
            set { _employerName = value; }
        }
        public string EmployerNameArabic { get; set; } = string.Empty;
        public string EmployerSummary { get; set; } = string.Empty;
        public string EmployerSummaryArabic { get; set; } = string.Empty;
        public string EmployerDesc { get; set; } = string.Empty;
        public string EmployerDescArabic { get; set; } = string.Empty;
        public string TaleoReferenceNo { get; set; } = string.Empty;
        public string EmployerShortName { get; set; } = string.Empty;
        public string EmployerShortNameArabic { get; set; } = string.Empty;
        public int JobCount { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Starts null, unlike the other string fields, so EmployerName returns Title until a
        /// non-empty value is assigned.
        /// </summary>
        private string _employerName;
    }
}
