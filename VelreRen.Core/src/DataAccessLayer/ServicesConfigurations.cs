/*
 * Turns a build mode and a language code into the API and web addresses the app uses, building
 * each address from ConfigurationsConstant when it is read. A null, empty or exactly "QA"
 * BuildMode selects QA values, and any other string selects production. The test is
 * case-sensitive, so "qa" counts as production. Lang starts as "en" and is written into most
 * addresses, so changing BuildMode or Lang changes what the next read returns. API roots go
 * through ApiAddress, which the PORTAL_API_URL environment variable can redirect, while web and
 * portal roots do not.
 */
using System;

namespace DataAccessLayer
{
    public class ServicesConfigurations : IServicesConfigurations
    {
        public ServicesConfigurations(string buildMode)
        {
            this.BuildMode = buildMode;
            this.Lang = "en";
        }

        public string BuildMode { get; set; }
        public string Lang { get; set; }

        /// <summary>
        /// The environment variable PORTAL_API_URL, when set, takes the place of the scheme and
        /// host of an API address; unset, the address stands as the constants give it.
        /// </summary>
        static string ApiAddress(string url)
        {
            // Read on each call, so changing the variable at run time affects the next address
            // built.
            string portalApiUrl = Environment.GetEnvironmentVariable("PORTAL_API_URL");
            return string.IsNullOrEmpty(portalApiUrl) ? url : portalApiUrl.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
        }

        /// <summary>
        /// Root of the requisition API behind GetApiUrl, JobSearchUrl, DepartmentListUrl and
        /// JobfieldsListUrl.
        /// </summary>
        string BaseServiceUrl
        {
            get
            {
                return ApiAddress((string.IsNullOrEmpty(this.BuildMode) || this.BuildMode == "QA") ? ConfigurationsConstant.BaseOAuthProductionUrl : ConfigurationsConstant.BaseOAuthProductionUrl);
            }
        }

        /// <summary>
        /// Portal root for ApplyJobUrl and MyAccountUrl; PORTAL_API_URL does not apply here.
        /// </summary>
        string BasePortalUrl
        {
            get
            {
                return (!string.IsNullOrEmpty(this.BuildMode) && this.BuildMode != "QA") ? ConfigurationsConstant.BasePortalUrl : ConfigurationsConstant.BasePortalQAUrl;
            }
        }

        string BaseAccountServiceUrl
        {
            get
            {
                return ApiAddress((string.IsNullOrEmpty(this.BuildMode) || this.BuildMode == "QA") ? ConfigurationsConstant.BaseAccountProductionUrl : ConfigurationsConstant.BaseAccountProductionUrl);
            }
        }

        /// <summary>
        /// Returned with {0} still open; ServiceManager.SharepointListRequest fills it with the
        /// list name.
        /// </summary>
        public string BaseSharepointListUrl
        {
            get
            {
                return ApiAddress((!string.IsNullOrEmpty(this.BuildMode) && this.BuildMode != "QA") ? ConfigurationsConstant.BaseSharepointListProductionUrl : ConfigurationsConstant.BaseSharepointListQAUrl);
            }
        }


        /// <summary>
        /// Career-section root behind the search, profile, cart, referral, job detail and LinkedIn
        /// addresses.
        /// </summary>
        string BaseWebUrl
        {
            get
            {
                return (!string.IsNullOrEmpty(this.BuildMode) && this.BuildMode != "QA") ?  ConfigurationsConstant.BaseWebUrl : ConfigurationsConstant.BaseWebQAUrl;
            }
        }

        

        public string Username
        {
            get
            {
                return ConfigurationsConstant.Username;
            }


        }

        /// <summary>
        /// Follows the same QA/production rule as the other properties: QA or unset gives
        /// ConfigurationsConstant.Password, and anything else gives ProdPassword. Username does not
        /// vary by mode.
        /// </summary>
        public string Password
        {
            get
            {
                return (string.IsNullOrEmpty(this.BuildMode) || this.BuildMode == "QA") ? ConfigurationsConstant.Password : ConfigurationsConstant.ProdPassword;
            }
        }

        public string GetApiUrl(string methodname)
        {
            // Lang is lowercased only here. With Lang "AR" and methodname "organizations", the
            // result is the requisition root + "/organizations/ar".
            return string.Format(ConfigurationsConstant.ServiceApiFormat, BaseServiceUrl, methodname, Lang.ToLower());
        }

        public string LoginUrl
        {
            get
            {
                // Returned with {0} open for the email; ProfileUrl below works the same way.
                return  BaseAccountServiceUrl + ConfigurationsConstant.LoginUrl;
            }
        }
        public string ProfileUrl
        {
            get
            {
                return BaseAccountServiceUrl + ConfigurationsConstant.ProfileUrl ;
            }
        }
        public string JobSearchUrl
        {
            get
            {
                // Lang is inserted as stored, not lowercased as in GetApiUrl.
                return string.Format(ConfigurationsConstant.JobSearchUrl,BaseServiceUrl,Lang);
            }
        }
        public string DepartmentListUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.DepartmentListUrl, BaseServiceUrl, Lang);
            }
        }

        public string JobfieldsListUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.JobfieldsListUrl, BaseServiceUrl, Lang);
            }
        }

        public string UAENationalsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.UAENationalsUrl, BaseWebUrl,Lang);
            }
        }
        public string FreshGraduateUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.FreshGraduateUrl, BaseWebUrl, Lang);
            }
        }
        public string FeaturedjobsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.FeaturedjobsUrl, BaseWebUrl, Lang);
            }
        }
        public string HotJobUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.HotJobUrl, BaseWebUrl, Lang);
            }
        }
        public string VolunteersUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.VolunteersUrl, BaseWebUrl, Lang);
            }
        }
        public string PeopleofdeterminationUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.PeopleofdeterminationUrl, BaseWebUrl, Lang);
            }
        }
        public string AllJobsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.AllJobsUrl, BaseWebUrl, Lang);
            }
        }
        public string ScholarshipsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.scholarshipsUrl, BaseWebUrl, Lang);
            }
        }
        public string SkilledJobsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.SkilledJobsUrl, BaseWebUrl, Lang);
            }
        }
        public string MyProfileUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MyProfileUrl, BaseWebUrl, Lang);
            }
        }
        public string MyJobCartUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MyJobCartUrl, BaseWebUrl, Lang);
            }
        }
        public string MySavedSearchesUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MySavedSearchesUrl, BaseWebUrl, Lang);
            }
        }
        public string MyReferralsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MyReferralsUrl, BaseWebUrl, Lang);
            }
        }
        public string JobMatchingMyProfileUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.JobMatchingMyProfileUrl, BaseWebUrl, Lang);
            }
        }

        public string JobDetailWebUrl
        {
            get
            {
                return BaseWebUrl  + ConfigurationsConstant.JobdetailUrl;
            }
        }
        public string ApplyJobUrl
        {
            get
            {
                // Neither placeholder is filled here; the caller supplies the language as {0} and
                // the requisition number as {1}.
                return BasePortalUrl  + ConfigurationsConstant.ApplyJobUrl;
            }
        }
        public string MysubmissionsUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MysubmissionsUrl, BaseWebUrl, Lang);
            }
        }
        public string MyCartUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.MyCartUrl, BaseWebUrl, Lang);
            }
        }
        public string Myreferrals
        {
            get
            {
                return string.Format(ConfigurationsConstant.Myreferrals, BaseWebUrl, Lang);
            }
        }

        public string MyAccountUrl
        {
            get
            {
                // Formats with the portal root rather than the career-section root.
                return string.Format(ConfigurationsConstant.MyAccountUrl, BasePortalUrl, Lang);
            }
        }

        public string OnboardingUrl
        {
            get
            {
                return string.Format(ConfigurationsConstant.OnboardingUrl, BaseWebUrl, Lang);
            }
        }

        public string LoginPageContainUrl
        {
            get {
                // Yields only a path fragment with the language filled in, such as
                // "login.jsf?lang=en&redirectionURI=".
                return string.Format(ConfigurationsConstant.LoginPageContainUrl, Lang);
            }
        }
        
        public string RashidUrl
        {
            get
            {
                // Only an exact "en" passes through; any other Lang, including "EN" or "fr",
                // becomes "ar".
                return string.Format(ConfigurationsConstant.RashidUrl, Lang == "en" ? Lang : "ar");
            }
        }
        
        public string WebLoginUrl
        {
            get
            {
                // Reads the portal roots from ConfigurationsConstant directly and applies the same
                // mode rule. Each branch pairs the template whose encoded redirect names that
                // environment's host.
                return (!string.IsNullOrEmpty(this.BuildMode) && this.BuildMode != "QA") ? string.Format(ConfigurationsConstant.WebLoginUrl, ConfigurationsConstant.BasePortalUrl, Lang) : string.Format(ConfigurationsConstant.WebLoginQAUrl, ConfigurationsConstant.BasePortalQAUrl, Lang);
            }
        }

       

        public string LinkedinApplyJob(string contestNo, string oauth_token, string oauth_verifier)
        {
            // Token and verifier are inserted verbatim by string.Format, without URL encoding.
            return string.Format(ConfigurationsConstant.LinkedinApplyJobUrl, BaseWebUrl,contestNo, Lang, oauth_token, oauth_verifier);
        }

        public string LinkedinProfile( string oauth_token, string oauth_verifier)
        {
            return string.Format(ConfigurationsConstant.LinkedinProfileUrl, BaseWebUrl, Lang, oauth_token, oauth_verifier);
        }

        /// <summary>
        /// These store and survey addresses ignore BuildMode and Lang. HappinessMeterUrl comes back
        /// with {0} still open for the caller's language.
        /// </summary>
        public string AppStoreUrl
        {
            get
            {
                return ConfigurationsConstant.AppStoreUrl;
            }
        }

        public string PlayStoreUrl
        {
            get
            {
                return ConfigurationsConstant.PlayStoreUrl;
            }
        }

        public string HappinessMeterUrl
        {
            get
            {
                return ConfigurationsConstant.HappinessMeterUrl;
            }
        }

    }

    /// <summary>
    /// The contract ServiceManager resolves from Mvx.IoCProvider. BuildMode and Lang are its only
    /// settable members, and setting them changes what the address members return.
    /// </summary>
    public interface IServicesConfigurations
    {

        string BuildMode { get; set; }
        string Username { get; }
        string Password { get; }
        string GetApiUrl(string methodname);
        string LoginUrl { get; }
        string ProfileUrl { get; }
        string JobSearchUrl { get; }
        string DepartmentListUrl { get; }
        string JobfieldsListUrl { get; }

        string Lang { get; set; }

        string UAENationalsUrl { get; }

        string FreshGraduateUrl { get; }
        string FeaturedjobsUrl { get; }
        string HotJobUrl { get; }
        string VolunteersUrl { get; }
        string PeopleofdeterminationUrl { get; }
        string AllJobsUrl { get; }
        string ScholarshipsUrl { get; }

        string SkilledJobsUrl { get; }
        string MyProfileUrl { get; }
        string MyJobCartUrl { get; }
        string MySavedSearchesUrl { get; }
        string MyReferralsUrl { get; }
        string JobMatchingMyProfileUrl { get; }
        string JobDetailWebUrl { get; }

        string ApplyJobUrl { get; }

        string MysubmissionsUrl { get; } 

        string MyCartUrl { get; }

        string Myreferrals { get; }

        string MyAccountUrl { get;  }
        string OnboardingUrl { get; }
        string RashidUrl { get; }

        string LoginPageContainUrl { get; }

        string WebLoginUrl { get; }

        string LinkedinApplyJob(string contestNo,string oauth_token, string oauth_verifier);

        string LinkedinProfile(string oauth_token, string oauth_verifier);

        string AppStoreUrl { get;  }
        string PlayStoreUrl { get;  }
        string HappinessMeterUrl { get;  }
        string BaseSharepointListUrl { get;  }
    }
}
