/*
 * Holds the fixed addresses, credentials and URL templates the data layer reads.
 * ServicesConfigurations picks between the QA and production pairs by build mode and fills the
 * placeholders with a base address and a language code. ServiceManager reads the token endpoint
 * and client credentials directly. Any {0} or {1} that ServicesConfigurations leaves open must be
 * formatted by the caller.
 */
namespace DataAccessLayer
{
    public class ConfigurationsConstant
    {
        /// <summary>
        /// Roots of the requisition API. ServicesConfigurations appends the method and language
        /// through ServiceApiFormat, and PORTAL_API_URL can replace their scheme and host.
        /// </summary>
        public const string BaseOAuthQAUrl = "https://api.portal.example/secure/hr/requisition/1.0.0";
        public const string BaseOAuthProductionUrl = "https://api.portal.example/secure/hr/requisition/1.0.0";
        /// <summary>
        /// Roots of the candidate API, prefixed to LoginUrl and ProfileUrl.
        /// </summary>
        public const string BaseAccountQAUrl = "https://api.portal.example/secure/hr/candidate/1.0.0";
        public const string BaseAccountProductionUrl = "https://api.portal.example/secure/hr/candidate/1.0.0";
        /// <summary>
        /// {0} is the list name, filled by ServiceManager.SharepointListRequest after the QA or
        /// production form is chosen.
        /// </summary>
        public const string BaseSharepointListQAUrl = "https://api.qa.portal.example/secure/hr/1.0.0/list/{0}";
        public const string BaseSharepointListProductionUrl = "https://api.portal.example/secure/hr/1.0.0/list/{0}";
        /// <summary>
        /// Username serves both build modes. Password is used for QA or an unset mode, and
        /// ProdPassword for any other mode.
        /// </summary>
        public const string Username = "<USERNAME>";
        public const string Password = "<PASSWORD>";
        public const string ProdPassword = "<PASSWORD>";
        /// <summary>
        /// Read by ServiceManager's constructor together with AccessTokenUrl, whatever the build
        /// mode.
        /// </summary>
        public const string ClientId = "<CLIENT_ID>";
        public const string ClientSecret = "<CLIENT_SECRET>";
        public const string AccessTokenUrl = "https://ids.qa.portal.example/";
        public const string PortalId = "<PORTAL_ID>";
        public const string ServiceApiFormat = "{0}/{1}/{2}";
        /// <summary>
        /// Relative to the candidate root; {0} takes the email, inserted by string.Format as given.
        /// </summary>
        public const string LoginUrl = "/candidates/{0}/login";
        public const string ProfileUrl = "/candidates/{0}";
        /// <summary>
        /// {0} is the requisition API root and {1} the language.
        /// </summary>
        public const string JobSearchUrl = "{0}/requisitions/{1}";
        public const string DepartmentListUrl = "{0}/organizations/{1}";
        public const string JobfieldsListUrl = "{0}/jobfields/{1}";
        /// <summary>
        /// Portal roots used for the apply-job, my-account and web-login pages; PORTAL_API_URL does
        /// not affect them.
        /// </summary>
        public const string BasePortalUrl = "https://jobs.portal.example";
        public const string BasePortalQAUrl = "https://staging.portal.example";


        // Web domain Urls
        public const string BaseWebUrl = "https://jobs.portal.example/careersection/main";
        public const string BaseWebQAUrl = "https://staging.portal.example/careersection/main";
        /// <summary>
        /// Search page templates: {0} is the career-section root from BaseWebUrl or BaseWebQAUrl
        /// and {1} the language. The filter parameters pass through unchanged.
        /// </summary>
        public const string UAENationalsUrl = "{0}/moresearch.ftl?searchExpanded=false&udf7=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10220__1&lang={1}&ignoreSavedQuery";
        public const string FreshGraduateUrl = "{0}/moresearch.ftl?searchExpanded=false&udf4=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10320__2&lang={1}&ignoreSavedQuery";
        public const string FeaturedjobsUrl = "{0}/moresearch.ftl?searchExpanded=false&udf3=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10360__1&lang={1}&ignoreSavedQuery";
        public const string HotJobUrl = "{0}/moresearch.ftl?searchExpanded=false&urgent=true&lang={1}&ignoreSavedQuery";
        public const string VolunteersUrl= "{0}/moresearch.ftl?searchExpanded=false&udf4=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10320__6&lang={1}&ignoreSavedQuery";
        public const string PeopleofdeterminationUrl = "{0}/moresearch.ftl?searchExpanded=false&udf9=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10400__1&lang={1}&ignoreSavedQuery";
        public const string AllJobsUrl = "{0}/jobsearch.ftl?lang={1}";
        public const string scholarshipsUrl = "";
        public const string SkilledJobsUrl = "{0}/moresearch.ftl?searchExpanded=false&udf4=com.taleo.functionalcomponent.talent.entity.common.selection.UDSElement__10320__1&lang={1}&ignoreSavedQuery";
        public const string MyProfileUrl = "{0}/profile.ftl?lang={1}";
        public const string MyJobCartUrl = "{0}/mycart.ftl?lang={1}";
        public const string MySavedSearchesUrl = "{0}/mysearches.ftl?lang={1}";
        public const string MyReferralsUrl = "{0}/myreferrals.ftl?lang={1}";
        public const string JobMatchingMyProfileUrl = "{0}/myjobs.ftl?lang={1}";
        public const string OnboardingUrl = "{0}/myprocesses.ftl?lang={1}";

        // PortalUrls
        public const string JobdetailUrl = "/jobdetail.ftl?job={0}";
        /// <summary>
        /// Relative to the portal root and returned unformatted, so the caller fills {0} with the
        /// language and {1} with the requisition number.
        /// </summary>
        public const string ApplyJobUrl = "/careersection/application.jss?lang={0}&type=1&csNo=10364&portal=<PORTAL_ID>&reqNo={1}&isOnLogoutPage=true";
        public const string MysubmissionsUrl = "{0}/mysubmissions.ftl?lang={1}";
        public const string MyCartUrl = "{0}/mycart.ftl?lang={1}";
        public const string Myreferrals= "{0}/myreferrals.ftl?lang={1}";
        /// <summary>
        /// Unlike the pages above, {0} here is the portal root, not the career-section root.
        /// </summary>
        public const string MyAccountUrl = "{0}/careersection/careersection/candidateportal/myaccount/myAccountView.jsf?portal=<PORTAL_ID>&lang={1}";
        /// <summary>
        /// A path fragment, not a full address; only the language is filled in.
        /// </summary>
        public const string LoginPageContainUrl= "login.jsf?lang={0}&redirectionURI=";
        /// <summary>
        /// The redirectionURI and TARGET parameters are percent-encoded job search addresses on the
        /// production host, and the QA form below encodes the staging host. A host change must be
        /// made in this encoded text as well as in BasePortalUrl or BasePortalQAUrl.
        /// </summary>
        public const string WebLoginUrl = "{0}/careersection/iam/accessmanagement/login.jsf?lang={1}&redirectionURI=https%3A%2F%2Fjobs.portal.example%2Fcareersection%2Fmain%2Fjobsearch.ftl%3Fftlcompclass%3DLoginComponent&TARGET=https%3A%2F%2Fjobs.portal.example%2Fcareersection%2Fmain%2Fjobsearch.ftl%3Fftlcompclass%3DLoginComponent";
        public const string WebLoginQAUrl = "{0}/careersection/iam/accessmanagement/login.jsf?lang={1}&redirectionURI=https%3A%2F%2Fstaging.portal.example%2Fcareersection%2Fmain%2Fjobsearch.ftl%3Fftlcompclass%3DLoginComponent&TARGET=https%3A%2F%2Fstaging.portal.example%2Fcareersection%2Fmain%2Fjobsearch.ftl%3Fftlcompclass%3DLoginComponent";

        /// <summary>
        /// {0} is the career-section root, {1} the job number, {2} the language, and {3} and {4}
        /// the OAuth token and verifier. The profile form drops the job number and shifts the rest
        /// down by one.
        /// </summary>
        public const string LinkedinApplyJobUrl = "{0}/jobapply.ftl?job={1}&lang={2}&partnerID=linkedin&oauth_token={3}&oauth_verifier={4}";
        public const string LinkedinProfileUrl = "{0}/profile.ftl?lang={1}&alt=1&partnerID=linkedin&oauth_token={2}&oauth_verifier={3}";

        //Play store URLs
        public const string AppStoreUrl = "https://itunes.apple.com/ae/app/job-portal/id0000000000?mt=8";
        public const string PlayStoreUrl = "https://play.google.com/store/apps/details?id=com.example.jobs";

        /// <summary>
        /// {0} is left for the caller, because ServicesConfigurations returns this template
        /// unformatted.
        /// </summary>
        public const string HappinessMeterUrl = "https://portal.example/Pages/PostData.aspx?type=application&lang={0}";


        
        /// <summary>
        /// {0} receives "en" or "ar", chosen by ServicesConfigurations.RashidUrl.
        /// </summary>
        public const string RashidUrl = "https://assistant.example/LifeEvents/?viewMode=1&channel=app_mobile&lang={0}";
    }
}
