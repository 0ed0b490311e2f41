/*
 * Fetches job requisitions, organizations, job fields, a login token, a user profile and two
 * SharePoint lists through DataAccessLayer.ServiceManager, and turns each raw string reply into
 * model objects. Every public call first reads INetwork.InternetConnectionStatus and throws an
 * Exception with message "NoNetworkConnectivity" when offline. An empty reply or any failure while
 * requesting or parsing comes out as an Exception with message "ConnectionProblem", so callers
 * tell the cases apart only by message text. Requisitions are cached in a static list, and
 * SharePoint replies arrive as XML that is reshaped into JSON before Json.NET maps it onto the
 * Sharepoint* model chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using AppBussinessEntities.Model;
using DataAccessLayer;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BusinessLogicLayer
{
    public class ServiceManager
    {
        readonly MvvmCross.Plugins.Core.INetwork network;

        DataAccessLayer.ServiceManager serviceManager { get; set; }
        /// <summary>
        /// Static, so a job list fetched by one instance is returned by every other instance until
        /// a call with isFreshData true replaces it; it starts empty, and the only reassignment
        /// stores a non-null list.
        /// </summary>
        static List<RequisitionItem> requisitionItems = new System.Collections.Generic.List<RequisitionItem>();
        /// <summary>
        /// Both dependencies come from the MvvmCross IoC container, so
        /// DataAccessLayer.ServiceManager and INetwork must be registered before this constructor
        /// runs.
        /// </summary>
        public ServiceManager()
        {
            serviceManager = Mvx.IoCProvider.Resolve<DataAccessLayer.ServiceManager>();
            network = Mvx.IoCProvider.Resolve<MvvmCross.Plugins.Core.INetwork>();
        }

        /// <summary>
        /// Returns the cache unless isFreshData is true or the cache is empty: after one fetch of
        /// 12 items, a default call returns those 12 with no request, while true refetches and
        /// replaces them. An empty cache always triggers a request, so a server that returns no
        /// requisitions is asked again on every call.
        /// </summary>
        public async Task<List<RequisitionItem>> GetJobList(bool isFreshData = false)
        {
            if (!isFreshData && requisitionItems != null && requisitionItems.Count > 0)
            {
                return requisitionItems;
            }
            if (network.InternetConnectionStatus)
            {
                try
                {
                    List<RequisitionItem> jsonResponseObject = new List<RequisitionItem>();
                    var serviceResponse = await serviceManager.GetServiceResponse(RequestType.requisitions);
                    if (!string.IsNullOrEmpty(serviceResponse))
                    {
                        var response = JsonConvert.DeserializeObject<RequisitionResponse>(serviceResponse);
                        // A reply that parses but has no Requisitions leaves the empty list, which
                        // is cached and returned instead of being treated as an error.
                        if (response != null && response.Requisitions != null)
                        {
                            jsonResponseObject = Convert(response.Requisitions);
                        }
                    }
                    else
                    {
                        // This is caught by the handler below, so the caller still receives a new
                        // ConnectionProblem exception.
                        throw new Exception("ConnectionProblem");
                    }
                    requisitionItems = jsonResponseObject;
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    // Every exception from the request, from deserialization or from Convert is
                    // replaced by a fresh ConnectionProblem exception that does not carry the
                    // original as its inner exception.
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }


        /// <summary>
        /// Unlike GetJobList there is no cache, so each call makes a request; a reply that
        /// deserializes to null gives the empty list, otherwise Organizations is returned as it
        /// stands.
        /// </summary>
        public async Task<List<RequisitionField>> GetDepartmentList()
        {
            if (network.InternetConnectionStatus)
            {
                try
                {
                    List<RequisitionField> jsonResponseObject = new List<RequisitionField>();
                    var serviceResponse = await serviceManager.GetServiceResponse(RequestType.organizations);
                    if (!string.IsNullOrEmpty(serviceResponse))
                    {
                        var response = JsonConvert.DeserializeObject<OrganizationsResponse>(serviceResponse);
                        if (response != null)
                        {
                            jsonResponseObject = response.Organizations;
                        }
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }


        public async Task<List<RequisitionField>> GetFieldsList()
        {
            if (network.InternetConnectionStatus)
            {
                try
                {
                    List<RequisitionField> jsonResponseObject = new List<RequisitionField>();
                    var serviceResponse = await serviceManager.GetServiceResponse(RequestType.jobfields);
                    if (!string.IsNullOrEmpty(serviceResponse))
                    {
                        // The jobfields reply is read with the same OrganizationsResponse model as
                        // GetDepartmentList, so the fields list comes from its Organizations
                        // property.
                        var response = JsonConvert.DeserializeObject<OrganizationsResponse>(serviceResponse);
                        if (response != null)
                        {
                            jsonResponseObject = response.Organizations;
                        }
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }



        //POST Methods

        public async Task<string> Login(string email, string password)
        {
            // Unlike the GET methods, the try wraps the connectivity check too; the filter below
            // lets "NoNetworkConnectivity" through as it is.
            try
            {
                if (network.InternetConnectionStatus)
                {
                    string parsedJsonTokenResponse = "";
                    var tokenResponse = await serviceManager.LoginResponse(email, password);
                    if (!string.IsNullOrEmpty(tokenResponse))
                    {
                        // Gives the "token" value, so {"token":"abc"} yields abc; if the reply is
                        // not a JSON object or lacks the key, the whole raw reply is returned
                        // instead.
                        parsedJsonTokenResponse = GetAttributedJson(tokenResponse, "token");
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return parsedJsonTokenResponse;
                }
                else
                {
                    throw new System.Exception("NoNetworkConnectivity");
                }
            }
            catch (Exception ex) when (ex.Message != "NoNetworkConnectivity")
            {
                // A ConnectionProblem thrown above also passes this filter and is rethrown as a
                // new exception; only the offline exception escapes unchanged.
                throw new Exception("ConnectionProblem");
            }
        }



        /// <summary>
        /// email, accessToken and language are passed unchanged to the data layer; a reply of the
        /// JSON literal null yields an empty ProfileResponse instead of null.
        /// </summary>
        public async Task<ProfileResponse> GetProfile(string email,string accessToken, string language)
        {
            if (network.InternetConnectionStatus)
            {
                try
                {
                    ProfileResponse jsonResponseObject = new ProfileResponse();
                    var profileResponse = await serviceManager.ProfileResponse(email, accessToken, language);
                    if (!string.IsNullOrEmpty(profileResponse))
                    {
                        var response = JsonConvert.DeserializeObject<ProfileResponse>(profileResponse);
                        if (response != null)
                        {
                            jsonResponseObject = response;
                        }
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }


        /// <summary>
        /// Flattens each Requisition into a RequisitionItem in input order, keeping only the first
        /// element of each sequence-valued property (the default value when it is empty) and
        /// copying the rest directly. A null sequence makes FirstOrDefault throw
        /// ArgumentNullException, which GetJobList reports as ConnectionProblem.
        /// </summary>
        List<RequisitionItem> Convert(List<Requisition> list)
        {
            var requisitionItemList = new List<RequisitionItem>();
            foreach (var item in list)
            {
                requisitionItemList.Add(new RequisitionItem
                {
                    Salary = item.Salary.FirstOrDefault(),
                    Organization = item.Organization.FirstOrDefault(),
                    PrimaryLocation = item.PrimaryLocation.FirstOrDefault(),
                    JobLevel = item.JobLevel.FirstOrDefault(),
                    OpenDate = item.OpenDate,
                    ContestNumber = item.ContestNumber,
                    DescriptionExternalHTML = item.DescriptionExternalHTML,
                    Title = item.Title,
                    JobField = item.JobField.FirstOrDefault(),
                    EducationLevel = item.EducationLevel.FirstOrDefault(),
                    RequiredNationality = item.RequiredNationality.FirstOrDefault(),
                    CloseDate = item.CloseDate,
                    SpecialNeeds = item.SpecialNeeds.FirstOrDefault(),
                    JobSchedule = item.JobSchedule.FirstOrDefault(),
                    JobType = item.JobType.FirstOrDefault(),
                    Number = item.Number,
                    CorrespondenceEmail = item.CorrespondenceEmail,
                    EmployeeStatus = item.EmployeeStatus.FirstOrDefault(),
                    FeaturedJobs = item.FeaturedJobs.FirstOrDefault(),
                    ExternalQualificationHTML = item.ExternalQualificationHTML,
                    HotJob = item.HotJob,
                    RecruiterOwnerName = item.RecruiterOwnerName
                });
            }

            return requisitionItemList;
        }

        public async Task<SharepointDepartment> GetEmployers()
        {
            if (network.InternetConnectionStatus)
            {
                try
                {
                    SharepointDepartment jsonResponseObject = new SharepointDepartment();
                    var sharepointResponse = await serviceManager.SharepointListRequest("employers");
                    if (!string.IsNullOrEmpty(sharepointResponse))
                    {
                        XmlDocument sharepointXmlResponse = new System.Xml.XmlDocument();
                        sharepointXmlResponse.LoadXml(sharepointResponse);
                        var response = JsonConvert.DeserializeObject<SharepointDepartmentListResponse>(JsonConvert.SerializeObject(sharepointXmlResponse).Replace("@ows_", ""));
                        if (response != null)
                        {
                            // If any level on this path is missing, a NullReferenceException is
                            // thrown, which is also reported as ConnectionProblem.
                            jsonResponseObject = response.Envelope.Body.GetListItemsResponse.GetListItemsResult.listitems.data;
                        }
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }


        /// <summary>
        /// Follows the same XML-to-JSON path as GetEmployers for the "categories" list, through the
        /// Category* model chain.
        /// </summary>
        public async Task<SharepointCategory> GetCategories()
        {
            if (network.InternetConnectionStatus)
            {
                try
                {
                    SharepointCategory jsonResponseObject = new SharepointCategory();
                    var sharepointResponse = await serviceManager.SharepointListRequest("categories");
                    if (!string.IsNullOrEmpty(sharepointResponse))
                    {
                        XmlDocument sharepointXmlResponse = new System.Xml.XmlDocument();
                        sharepointXmlResponse.LoadXml(sharepointResponse);
                        var response = JsonConvert.DeserializeObject<SharepointCategoryListResponse>(JsonConvert.SerializeObject(sharepointXmlResponse).Replace("@ows_", ""));
                        if (response != null)
                        {
                            jsonResponseObject = response.Envelope.Body.GetListItemsResponse.GetListItemsResult.listitems.data;
                        }
                    }
                    else
                    {
                        throw new Exception("ConnectionProblem");
                    }
                    return jsonResponseObject;
                }
                catch (Exception e)
                {
                    throw new Exception("ConnectionProblem");
                }
            }
            else
            {
                throw new System.Exception("NoNetworkConnectivity");
            }
        }
        /// <summary>
        /// Any failure, whether JObject.Parse rejects the text (a JSON array or plain text) or the
        /// key is absent so the indexer yields null and ToString throws, falls back to returning
        /// the input unchanged.
        /// </summary>
        string GetAttributedJson(string json, string attributeName)
        {
            try
            {
                var jsonObject = JObject.Parse(json);
                return jsonObject[attributeName].ToString();
            }
            catch
            {
                return json;
            }
        }

        /// <summary>
        /// Throws "No data" when the top-level message equals "No data", else returns the input as
        /// is; a reply without a message field makes the indexer return null and ToString throw
        /// NullReferenceException.
        /// </summary>
        string GetValidJson(string json)
        {
            var parsedJsonResponse = JObject.Parse(json);
            if (parsedJsonResponse["message"].ToString() == "No data")
            {
                throw new Exception("No data");
            }
            else
            {
                return json;
            }
        }

    }
}
