/*
 * Sends REST calls through one HttpClientController built in the constructor. Its credentials come
 * from the IoC-resolved IServicesConfigurations, while the token URL, client id and secret come
 * straight from ConfigurationsConstant, and NTLM is set as the authorization type. Each request
 * method builds its URL from the configuration, then awaits RestFullRequest with no body and
 * returns its string. IApplicationStorage and IServicesConfigurations must be registered with
 * Mvx.IoCProvider before a ServiceManager is created.
 */
using System;
using System.Threading.Tasks;
using DataAccessLayer;
using HttpClientHandler;
using MvvmCross;
using MvvmCross.Plugins.Core;

namespace DataAccessLayer
{
    public class ServiceManager
    {
        const string MeetingData = "LocalData";
        IApplicationStorage applicationStorage;
        IServicesConfigurations servicesConfigurations;

        private readonly HttpClientHandler.HttpClientController clientHandler = null;

        public ServiceManager()
        {
            applicationStorage = Mvx.IoCProvider.Resolve<IApplicationStorage>();
            servicesConfigurations = Mvx.IoCProvider.Resolve<IServicesConfigurations>(); 
            // Username and Password are read once here, so a later BuildMode change does not alter
            // this instance's credentials.
            clientHandler = new HttpClientHandler.HttpClientController(servicesConfigurations.Username, servicesConfigurations.Password);
            clientHandler.AccessTokenUrl = ConfigurationsConstant.AccessTokenUrl;
            clientHandler.ClientId = ConfigurationsConstant.ClientId;
            clientHandler.ClientSecret = ConfigurationsConstant.ClientSecret;
            clientHandler.AuthorizationType = HttpClientHandler.AuthorizationType.NTLM;
        }

        public async Task<string> GetServiceResponse(RequestType type)
        {
            // Enum.GetName yields the member name, so RequestType.jobfields with Lang "EN" becomes
            // the requisition root + "/jobfields/en".
            return await clientHandler.RestFullRequest(servicesConfigurations.GetApiUrl(Enum.GetName(typeof(RequestType), type) ), null, HttpClientHandler.HttpRequestType.GET,"","");
        }

        public async Task<string> LoginResponse(string email, string password)
        {
            string url = string.Format(servicesConfigurations.LoginUrl, email);
            // The password goes in the same argument slot that ProfileResponse uses for the access
            // token.
            return await clientHandler.RestFullRequest(url, null, HttpClientHandler.HttpRequestType.POST,password, "");
        }

        public async Task<string> ProfileResponse(string email,string accessToken,string language)
        {
            string url = string.Format(servicesConfigurations.ProfileUrl, email);
            return await clientHandler.RestFullRequest(url, null, HttpClientHandler.HttpRequestType.GET, accessToken, language);
        }

        public async Task<string> SharepointListRequest(string strListName)
        {
            // A list name "Jobs" turns ".../1.0.0/list/{0}" into ".../1.0.0/list/Jobs".
            string url = string.Format(servicesConfigurations.BaseSharepointListUrl, strListName);
            return await clientHandler.RestFullRequest(url, null, HttpClientHandler.HttpRequestType.GET, "", "");
        }
    }
}
