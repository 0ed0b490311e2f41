/*
 * Calls the ServiceManager from the MvvmCross container directly against the local portal server,
 * after the app's own start has registered its services. The tests check the job list and its
 * cache, departments and fields, the login token and profile, employers and categories, and the
 * messages thrown on network failure. The language is set on the shared IServicesConfigurations
 * before each call that depends on it. Tests that repoint PORTAL_API_URL set it back to the
 * collection's server so that later tests reach it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using Newtonsoft.Json.Linq;
using PortalServer;
using Xunit;
using ServiceManager = BusinessLogicLayer.ServiceManager;

namespace VelreRen.Tests
{
    /// <summary>
    /// The business layer's calls against the portal stand-in, with the platform services of the
    /// program's own Setup.
    /// </summary>
    [Collection("phone")]
    public class PortalCallTests
    {
        /// <summary>
        /// Kept so tests that change PORTAL_API_URL can restore this server's address.
        /// </summary>
        readonly Portal portal;

        public PortalCallTests(Portal portal)
        {
            this.portal = portal;
            // xUnit makes a new instance for each test, so every test starts from a freshly
            // launched app with a reset job cache.
            Phone.Start();
        }

        static ServiceManager Service => Mvx.IoCProvider.Resolve<ServiceManager>();

        static void ServiceLanguage(string language) =>
            Mvx.IoCProvider.Resolve<DataAccessLayer.IServicesConfigurations>().Lang = language;

        [Fact]
        public async Task JobListIsTheServiceLanguagesPostingsAndServedFromItsCacheUnlessFreshIsAsked()
        {
            ServiceLanguage("en");
            // Passing true forces a fetch. The plain call that follows must return the very same
            // list object, even though the language has changed since, and only the second forced
            // fetch picks up en-GB.
            var english = await Service.GetJobList(true);
            ServiceLanguage("en-GB");
            var cached = await Service.GetJobList();
            var british = await Service.GetJobList(true);

            // The English fetch returns nine postings, and one of them carries its organization.
            Assert.Equal(9, english.Count);
            Assert.Same(english, cached);
            Assert.Contains(english, j => j.Title == "Pediatric Nurse" && j.Organization.Title == "Department of Health");
            Assert.Contains(british, j => j.Title == "Paediatric Nurse");
        }

        [Fact]
        public async Task DepartmentsAndJobFieldsAreTheOrganizationsAndFields()
        {
            ServiceLanguage("en");
            var departments = await Service.GetDepartmentList();
            var fields = await Service.GetFieldsList();

            Assert.Contains(departments, d => d.Code == "DOH" && d.Title == "Department of Health");
            Assert.Contains(fields, f => f.Code == "IT");
        }

        [Fact]
        public async Task LoginGivesTheTokenThatGetsTheProfile()
        {
            var token = await Service.Login("rahul.menon@mail.example", "Rahul!2025");
            // The token from login fetches the profile. A wrong token yields a profile with a null
            // email instead of an exception.
            var profile = await Service.GetProfile("rahul.menon@mail.example", token, "en");

            Assert.Equal("9d41e0a7-rahul-menon", token);
            Assert.Equal("rahul.menon@mail.example", profile.EmailAddress);
            Assert.Null((await Service.GetProfile("rahul.menon@mail.example", "wrong", "en")).EmailAddress);
        }

        [Fact]
        public async Task EmployersAndCategoriesComeWithTheirFieldsBound()
        {
            var employers = (await Service.GetEmployers()).DepartmentItems;
            var categories = (await Service.GetCategories()).CategoiesItems;

            // Employers and categories come back with their fields filled in, including the Arabic
            // names and both category levels.
            Assert.Contains(employers, e => e.TaleoReferenceNo == "EKD,SCH" && e.EmployerNameArabic.Length > 0);
            Assert.Contains(categories, c => c.CategoryLevel == 2 && c.CategoryNameArabic.Length > 0);
            Assert.Contains(categories, c => c.CategoryLevel == 1);

            // Builds a copy of the server's data folder in which employers.json and
            // categories.json keep only their first element. For example, a ten-element array
            // becomes a one-element array holding element zero, and every other file is copied
            // unchanged.
            var data = Directory.CreateDirectory(Phone.NewDataFolder()).FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
            {
                var name = Path.GetFileName(file);
                var text = File.ReadAllText(file);
                File.WriteAllText(Path.Combine(data, name), name == "employers.json" || name == "categories.json" ? new JArray(JArray.Parse(text).First).ToString() : text);
            }
            // A second server is started on the trimmed data. Both calls below return one row, so
            // the service reads the address from the environment on each call.
            using (var oneRow = PortalServerHost.Start(dataFolder: data))
            {
                Environment.SetEnvironmentVariable("PORTAL_API_URL", oneRow.Url);
                Assert.Single((await Service.GetEmployers()).DepartmentItems);
                Assert.Single((await Service.GetCategories()).CategoiesItems);
            }
            // The disposed server's address must not outlive this test.
            Environment.SetEnvironmentVariable("PORTAL_API_URL", portal.Server.Url);
        }

        [Fact]
        public async Task NoNetworkAndAServerThatIsDownAreReportedByName()
        {
            // With the host reporting no network, the forced job fetch fails before any request is
            // made. ThrowsAsync requires the exact type Exception, with its message naming the
            // cause.
            AndroidHost.SetNetwork(false);
            var offline = await Assert.ThrowsAsync<Exception>(() => Service.GetJobList(true));
            AndroidHost.SetNetwork(true);
            // Nothing answers at this loopback address, so the employers call throws the
            // connection message instead.
            Environment.SetEnvironmentVariable("PORTAL_API_URL", "http://127.0.0.1:1");
            var down = await Assert.ThrowsAsync<Exception>(() => Service.GetEmployers());
            Environment.SetEnvironmentVariable("PORTAL_API_URL", portal.Server.Url);

            Assert.Equal("NoNetworkConnectivity", offline.Message);
            Assert.Equal("ConnectionProblem", down.Message);
        }
    }
}
