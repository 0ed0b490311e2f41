/*
 * Drives the web-view screens, the Account menu, the contact list and the business card the way a
 * user would. It checks the URL each web view loads and how the app reacts when pages request
 * login, redirect or job-link resources. Host calls that simulate page or device events return
 * whether they were delivered; Input asserts that and returns the new screen. Some checks read
 * SharedData and the static ChildWebViewClient.isLoginPageCalled. Phone.Start resets the first but
 * not the second, so one test clears that flag itself. The last test calls the card validation
 * helpers directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Webkit;
using AppHelper;
using MvvmCross;
using MvvmCross.Plugins.Core;
using Newtonsoft.Json;
using VelreRen.Core.Models;
using VelreRen.Core.ViewModels;
using VelreRen.Core.ViewModels.Android;
using VelreRen.Droid.Utils;
using Xunit;
using ZXing;

namespace VelreRen.Tests
{
    /// <summary>
    /// The portal's web pages, the More menu and the business card, driven as a user does on the
    /// device, from the program's own start.
    /// </summary>
    [Collection("phone")]
    public class WebScreenTests
    {
        /// <summary>
        /// A page that navigates to or requests this login URL opens AutoLoginView instead, and
        /// that view's webview gets the URL.
        /// </summary>
        const string LoginPage = "https://jobs.portal.example/careersection/iam/accessmanagement/login.jsf?lang=en&redirectionURI=https%3A%2F%2Fjobs.portal.example%2Fmain";
        /// <summary>
        /// When a page requests this redirect, browserView loads a portal page carrying the same
        /// oauth_token and oauth_verifier.
        /// </summary>
        const string LinkedInRedirect = "https://jobs.portal.example/careersection/linkedInAuthorizationRedirect.jsf?oauth_token=T1&oauth_verifier=V1";
        /// <summary>
        /// The fragment holds the job id, which the app uses to fetch and show job details; other
        /// tests swap in a different id.
        /// </summary>
        const string JobLink = "https://jobs.portal.example/careersection/main/jobdetail.ftl?lang=en#jobid=VR-1002";

        static string Url(string webView) => ((WebView)AndroidHost.FindView(webView)).Url;

        /// <summary>
        /// Asserts that the host delivered the simulated event, then returns the resulting screen.
        /// </summary>
        static string Input(bool done)
        {
            Assert.True(done);
            return Phone.Screen;
        }

        /// <summary>Lets the app finish a fetch it does not wait for (a job opened from a link).</summary>
        static string WaitFor(string text)
        {
            // Polls up to 100 times at 0.05 host seconds, about five in total. It returns the
            // screen even when the text never appears, so the caller's assertion reports the
            // failure.
            for (var i = 0; i < 100 && !Phone.Screen.Contains(text); i++)
            {
                AndroidHost.Wait(0.05);
            }
            return Phone.Screen;
        }

        /// <summary>
        /// Back returns to the menu, so the next item is tapped from the list again.
        /// </summary>
        static void More(int item, string url)
        {
            Phone.Item("mvxRecyclerView", item);
            Assert.EndsWith(url, Url("browserView"));
            Phone.Back();
        }

        [Fact]
        public void MyCareersTabShowsItsThreePagesAndACancelledLoginGoesHome()
        {
            Phone.Start();
            var screen = Phone.Select("More");
            Assert.Contains("TabView \"Submission\" [selected]\n    TabView \"My Job Cart\"\n    TabView \"Referrals\"", screen);
            Assert.EndsWith("mysubmissions.ftl?lang=en", Url("browserView"));

            Input(AndroidHost.SelectTab("Referrals"));
            Assert.EndsWith("myreferrals.ftl?lang=en", Url("browserView"));
            Input(AndroidHost.SelectTab("My Job Cart"));
            Assert.EndsWith("mycart.ftl?lang=en", Url("myJobCartWebView"));
            ((CustomViewPager)AndroidHost.FindView("viewPager2")).setPagingEnabled(false);
            Assert.Contains("\"My Job Cart\" [selected]", Input(AndroidHost.Swipe("viewPager2", SwipeDirection.Left)));
            Assert.StartsWith("== AutoLoginView ==", Input(AndroidHost.Navigate("myJobCartWebView", LoginPage)));
            // Loading the main page in the login webview closes the login screen, and the cart
            // page's URL is unchanged.
            Input(AndroidHost.Navigate("webview", "https://jobs.portal.example/main"));
            Assert.EndsWith("mycart.ftl?lang=en", Url("myJobCartWebView"));
            Input(AndroidHost.SelectTab("Referrals"));
            // A resource request, not only a navigation, to the login page also diverts, and the
            // login webview receives that exact URL.
            Assert.StartsWith("== AutoLoginView ==", Input(AndroidHost.PageResource("browserView", LoginPage)));
            Assert.Equal(LoginPage, Url("webview"));

            // Backing out of login without logging in shows this dialog, and Ok returns to the
            // first tab.
            Assert.Contains("\"You Are Not Logged In\" [Ok]", Phone.Back());
            Assert.Contains("\"Explore\" [selected]", Phone.Answer("Ok"));
            Assert.Empty(AndroidHost.Errors);
        }

        [Fact]
        public void LoginEndsAtTheRedirectBackCancelsAndLogoutAsksFirst()
        {
            Phone.Start();
            Phone.Select("Account");
            // Item 11 is the Login or Logout entry. Backing out of the login screen leaves the
            // user logged out.
            Assert.StartsWith("== AutoLoginView ==", Phone.Item("mvxRecyclerView", 11));
            Assert.Contains("login.jsf?lang=en&redirectionURI=", Url("webview"));
            Phone.Back();
            Assert.False(SharedData.IsLoggedUser);

            Phone.Item("mvxRecyclerView", 11);
            // Login is detected when the webview requests a resource with LoginComponent in its
            // query. That sets IsLoggedUser and returns to the menu, where item 11 now reads
            // Logout.
            var screen = Input(AndroidHost.PageResource("webview", "https://jobs.portal.example/careersection/main/jobsearch.ftl?ftlcompclass=LoginComponent"));
            Assert.True(SharedData.IsLoggedUser);
            Assert.Contains("img=More_Logout\n      TextView \"Logout\"", screen);

            // Logout first asks: No keeps the session, and Yes clears IsLoggedUser and restores
            // the Login entry.
            Assert.Contains("\"Are you sure you want to Logout?\" [No] [Yes]", Phone.Item("mvxRecyclerView", 11));
            Assert.Contains("\"Logout\"", Phone.Answer("No"));
            Phone.Item("mvxRecyclerView", 11);
            Assert.Contains("img=Login_Icon\n      TextView \"Login\"", Phone.Answer("Yes"));
            Assert.False(SharedData.IsLoggedUser);
        }

        [Fact]
        public void HappinessTabLoadsItsPageAgainEachTimeAndBackReturnsToTheLastTab()
        {
            Phone.Start();
            Phone.Select("Profile");
            Assert.Contains("happiness_content_frame", Phone.Select("Jobs"));
            var page = (WebView)AndroidHost.FindView("webView");
            Assert.Equal("https://portal.example/Pages/PostData.aspx?type=application&lang=en", page.Url);

            // back_to reselects the previously shown Profile tab and removes the Jobs page from
            // the screen.
            var screen = Phone.Tap("back_to");
            Assert.Contains("\"Profile\" [selected]", screen);
            Assert.DoesNotContain("PostData.aspx", screen);
            // Selecting Jobs again adds exactly one load, of the same URL as before. For example,
            // with three loads, the count becomes four and Loads[2] equals Loads[3].
            var loads = page.Loads.Count;
            Phone.Select("Jobs");
            Assert.Equal(loads + 1, page.Loads.Count);
            Assert.Equal(page.Loads[loads - 1], page.Loads[loads]);
        }

        [Fact]
        public void MoreMenuRoutesEachItem()
        {
            Phone.Start();
            var screen = Phone.Select("Account");
            Assert.Contains("img=Arabic_Icon\n      TextView \"Language\"", screen);
            Assert.Contains("img=Login_Icon\n      TextView \"Login\"", screen);

            // Menu positions: 1 and 8 open bundled asset pages, and 2 to 5 open portal pages in
            // browserView.
            More(1, "file:///android_asset/Content/aboutUsBodyString.html");
            More(8, "file:///android_asset/Content/privacyPolicyBodyString.html");
            More(2, "/profile.ftl?lang=en");
            More(3, "/myAccountView.jsf?portal=<PORTAL_ID>&lang=en");
            More(4, "/mysearches.ftl?lang=en");
            More(5, "/myprocesses.ftl?lang=en");
            Assert.Contains("contactus_list", Phone.Item("mvxRecyclerView", 7));
            Phone.Back();

            // Item 10 opens a share chooser, and the last started intent carries the store link.
            Assert.Contains("share: chooser \"VelreRen\"", Phone.Item("mvxRecyclerView", 10));
            Assert.Contains("https://play.google.com/store/apps/details?id=com.example.jobs", AndroidHost.StartedIntents.Last().Describe());
            // No in the language dialog leaves the language, and its icon, unchanged.
            Phone.Item("mvxRecyclerView", 9);
            Assert.Contains("img=Arabic_Icon", Phone.Answer("No"));
        }

        [Fact]
        public void WebPageFollowsLinkedInLoginAndJobLinks()
        {
            Phone.Start();
            Phone.Select("Account");
            Phone.Item("mvxRecyclerView", 2);
            // The profile page then reloads with alt, partnerID and the redirect's token and
            // verifier appended.
            Input(AndroidHost.PageResource("browserView", LinkedInRedirect));
            Assert.EndsWith("/profile.ftl?lang=en&alt=1&partnerID=linkedin&oauth_token=T1&oauth_verifier=V1", Url("browserView"));

            Input(AndroidHost.Navigate("browserView", JobLink));
            // The job is fetched without waiting, so WaitFor polls until its title appears.
            Assert.Contains("TextView \"Job Details\"", WaitFor("Data Modeling Analyst"));
            Phone.Back();
            Assert.StartsWith("== AutoLoginView ==", Input(AndroidHost.PageResource("browserView", LoginPage)));
            // Runs on a thread-pool thread and blocks for the result. GetResult rethrows any
            // failure, so the test requires that navigating to another job id returns without an
            // exception.
            Task.Run(() => new WebBrowserViewModel().NavigateToJobDetails(JobLink.Replace("VR-1002", "VR-9999"))).GetAwaiter().GetResult();
        }

        [Fact]
        public void RashidAsksForTheMicrophoneAndOpensAJobThatBackCloses()
        {
            Phone.Start();
            Phone.Select("Account");
            Phone.Item("mvxRecyclerView", 6);
            // Item 6 first asks for the microphone. Denying shows a toast, but the page still
            // loads.
            Assert.Contains("RECORD_AUDIO", AndroidHost.PendingPermission.Describe());
            Assert.Contains("toast: \"Permission Not Granted\"", Input(AndroidHost.Deny()));
            Assert.Equal("https://assistant.example/LifeEvents/?viewMode=1&channel=app_mobile&lang=en", Url("mWebView"));
            Phone.Back();
            Phone.Item("mvxRecyclerView", 6);
            // Granting on the second visit shows no toast.
            Assert.DoesNotContain("toast", Input(AndroidHost.Grant()));
            Assert.Contains("lang=en", Url("mWebView"));

            // A job link inside this page opens job details in TabsRootView without the menu
            // button and sets IsFromRashid. The first Back returns to RashidView and the second to
            // the Account tab.
            Input(AndroidHost.Navigate("mWebView", "https://assistant.example/LifeEvents/job?lang=en#jobid=VR-1001"));
            var screen = WaitFor("Pediatric Nurse");
            Assert.StartsWith("== TabsRootView ==", screen);
            Assert.True(SharedData.IsFromRashid);
            Assert.DoesNotContain("menubtn", screen);
            Assert.StartsWith("== RashidView ==", Phone.Back());
            Assert.Contains("\"Account\" [selected]", Phone.Back());
            Task.Run(() => new RashidViewModel().NavigateToJobDetails("https://assistant.example/LifeEvents/job?lang=en#jobid=VR-9999")).GetAwaiter().GetResult();
        }

        [Fact]
        public void ApplyPageFollowsLinkedInAndLogsInAfterTheLoginPage()
        {
            // This static outlives restarts, so it is cleared for the login-page step below to be
            // the first one seen.
            ChildWebViewClient.isLoginPageCalled = false;
            Phone.Start();
            Phone.Select("Account");
            Phone.Item("mvxRecyclerView", 4);
            Input(AndroidHost.Navigate("browserView", JobLink));
            WaitFor("Data Modeling Analyst");
            Assert.Contains("TextView \"Apply for Job\"", Phone.Tap("btnApply"));
            var apply = Url("browserView");
            // The apply URL is built from the job, for example reqNo=1002 from job id VR-1002.
            Assert.EndsWith("/application.jss?lang=en&type=1&csNo=10364&portal=<PORTAL_ID>&reqNo=1002&isOnLogoutPage=true", apply);

            // The first apply request does not log in. Only after the login page has been
            // requested does the same apply request set IsLoggedUser, so the order of these three
            // calls matters.
            Input(AndroidHost.PageResource("browserView", apply));
            Assert.False(SharedData.IsLoggedUser);
            Input(AndroidHost.PageResource("browserView", LoginPage));
            Input(AndroidHost.PageResource("browserView", apply));
            Assert.True(SharedData.IsLoggedUser);
            Input(AndroidHost.PageResource("browserView", LinkedInRedirect));
            // The redirect now leads to the job's apply page with the partner parameters.
            Assert.EndsWith("/jobapply.ftl?job=VR-1002&lang=en&partnerID=linkedin&oauth_token=T1&oauth_verifier=V1", Url("browserView"));
        }

        [Fact]
        public void PageGetsThePickedFileWithoutReloading()
        {
            var file = Path.Combine(Path.GetTempPath(), "cv-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(file, "cv");
            Phone.Start();
            Phone.Select("Account");
            Phone.Item("mvxRecyclerView", 2);
            var page = (WebView)AndroidHost.FindView("browserView");
            // The number of loads before picking, used to prove the page is not reloaded.
            var loads = page.Loads.Count;

            Input(AndroidHost.PageFileChooser("browserView"));
            Assert.NotNull(AndroidHost.PendingPicker);
            // The picked file's path is delivered to the page's chooser callback, and the load
            // count stays the same.
            Assert.Contains("(page got file: " + file + ")", Input(AndroidHost.Pick(file)));
            Assert.Equal(loads, page.Loads.Count);
        }

        [Fact]
        public void ContactUsListsItsChannelsAndOpensTheOneTapped()
        {
            Phone.Start();
            Phone.Select("Account");
            var screen = Phone.Item("mvxRecyclerView", 7);
            Assert.Contains("TextView \"Description with Android mobile number details for support\"", screen);
            Assert.Contains("contactus_list MvxRecyclerView 6 items\n    #1 LinearLayout\n      ImageView img=Mobile\n      TextView \"Call us\"", screen);
            Assert.Contains("img=Linkedin\n      TextView \"LinkedIn\"", screen);

            // Tapping a channel starts a VIEW intent for its link.
            Assert.Contains("open: VIEW data=https://twitter.com/velreren", Phone.Item("contactus_list", 4));
        }

        [Fact]
        public void BusinessCardShowsEachErrorStoresAValidCardAndKeepsThePhoto()
        {
            var data = Phone.NewDataFolder();
            // The two images sit beside the data folder and differ only in size, 2x2 and 3x3, so
            // the screen description shows which one the card holds.
            var photo = data + "-photo.png";
            var camera = data + "-camera.png";
            foreach (var (path, size) in new[] { (photo, 2), (camera, 3) })
            {
                using (var file = File.Create(path))
                {
                    Bitmap.CreateBitmap(new int[size * size], size, size, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Png, 100, file);
                }
            }
            Phone.Start(data);
            Phone.Tap("ivCard");
            // An empty form shows one message per required field. Telephone is optional when left
            // empty.
            var screen = Phone.Tap("btnSave");
            foreach (var error in new[] { "Full Name", "Job Title", "Department", "Email Address", "Mobile Phone Number" })
            {
                Assert.Contains("TextView \"Enter " + error + "\"", screen);
            }
            Assert.DoesNotContain("Enter Telephone", screen);

            AndroidHost.Type("etName", "Asha Rao");
            AndroidHost.Type("etTitle", "Engineer");
            AndroidHost.Type("etDepartment", "IT");
            AndroidHost.Type("etEmail", "asha@mail");
            AndroidHost.Type("etMobile", "+971501234567");
            AndroidHost.Type("etTelephone", "12ab");
            // With the other fields filled in, only the email without a dotted domain and the
            // telephone with letters fail. Each quoted message is cut from its line: TextView
            // "Enter Telephone" gives Enter Telephone.
            screen = Phone.Tap("btnSave");
            Assert.Equal(new[] { "Enter Email Address", "Enter Telephone" }, screen.Split('\n').Where(l => l.Contains("\"Enter ")).Select(l => l.Trim().Split('"')[1]));

            Phone.Tap("rlProfileImage");
            // The image picker needs a permission first. Picking from the library shows the 2x2
            // image, and taking a photo replaces it with the 3x3 one.
            Input(AndroidHost.Grant());
            Phone.Answer("Choose From Library");
            Assert.Contains("imageProfile CircleImageView img=PNG image 2x2", Input(AndroidHost.Pick(photo)));
            Phone.Tap("rlProfileImage");
            Phone.Answer("Take a Photo");
            Assert.Contains("imageProfile CircleImageView img=PNG image 3x3", Input(AndroidHost.Pick(camera)));
            // Fixing the email and clearing the telephone makes the save succeed, which switches
            // the toolbar to Edit.
            AndroidHost.Type("etEmail", "asha@mail.example");
            AndroidHost.Type("etTelephone", "");
            Assert.Contains("toolbarMenu TextView \"Edit\"", Phone.Tap("btnSave"));
            Phone.Tap("toolbarMenu");
            Assert.Contains("toolbarMenu", Phone.Tap("btnCancel"));

            // A restart on the same folder must show the saved card and the last photo.
            Phone.Start(data);
            Phone.Tap("ivCard");
            Assert.Contains("imageProfile CircleImageView img=PNG image 3x3", Phone.Tap("toolbarMenu"));
            Assert.Contains("etName EditText \"Asha Rao\"", Phone.Screen);
        }

        [Fact]
        public void ProfileShowsTheCardAndAQrCodeWithOrWithoutPhones()
        {
            Phone.Start();
            // The card is written to storage under the BusinessCard key before the card screen
            // opens, so the screen reads it from there.
            Mvx.IoCProvider.Resolve<IApplicationStorage>().AddOrUpdate("BusinessCard", JsonConvert.SerializeObject(new BusinessCard
            {
                Name = "Omar Haddad", Title = "Nurse", Department = "Health", Email = "omar@mail.example", Mobile = "+971500000001", Telephone = "024440000",
            }));
            var screen = Phone.Tap("ivCard");
            Assert.Contains("TextView \"Omar Haddad\"\n  profile_list MvxRecyclerView 6 items", screen);
            var vcard = "BEGIN:VCARD\nVERSION:3.0\nN:Omar Haddad\nORG:Health\nTITLE:Nurse\nEMAIL:omar@mail.example\n";
            Assert.Equal(vcard + "TEL; TYPE=voice,cell,pref:+971500000001\nTEL; TYPE=voice,work,pref:024440000\nEND:VCARD", QrText());

            // Swiping left drops both phone rows from the list and the TEL lines from the QR code;
            // swiping right restores them.
            Assert.Contains("profile_list MvxRecyclerView 4 items", Input(AndroidHost.Swipe("rlQrCode", SwipeDirection.Left)));
            Assert.Equal(vcard + "END:VCARD", QrText());
            Assert.Contains("profile_list MvxRecyclerView 6 items", Input(AndroidHost.Swipe("rlQrCode", SwipeDirection.Right)));
            Assert.Contains("TEL;", QrText());

            Assert.Contains("etTitle EditText \"Nurse\"", Phone.Tap("toolbarMenu"));
            AndroidHost.Type("etTitle", "Head Nurse");
            // Saving an edited title regenerates the QR code.
            Assert.Contains("toolbarMenu", Phone.Tap("btnSave"));
            Assert.Contains("TITLE:Head Nurse", QrText());
            Assert.Equal(string.Empty, new UserProfile().FirstName + new UserProfile().LastName);
        }

        static string QrText()
        {
            // Uses the low byte of each ARGB pixel, its blue channel, as luminance. For a
            // black-and-white code this equals the grey level. Index i maps to x = i % Width and y
            // = i / Width; with Width 3, i = 4 gives (1, 1). ZXing then decodes the whole
            // unmirrored frame.
            var bitmap = ((Android.Widget.ImageView)AndroidHost.FindView("ivQrCode")).Bitmap;
            var pixels = new byte[bitmap.Width * bitmap.Height];
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (byte)(bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width) & 0xFF);
            }
            return new BarcodeReaderGeneric().Decode(new PlanarYUVLuminanceSource(pixels, bitmap.Width, bitmap.Height, 0, 0, bitmap.Width, bitmap.Height, false)).Text;
        }

        [Fact]
        public void PagesLeaveResourcesThatAreNeitherRedirectsNorTheirLoginPage()
        {
            Phone.Start();
            Phone.Select("More");
            // A login-like resource that is not this page's own login page is ignored, and
            // browserView stays on submissions.
            Input(AndroidHost.PageResource("browserView", "https://jobs.portal.example/careersection/login.jsf?lang=en-GB&redirectionURI=x"));
            Assert.EndsWith("mysubmissions.ftl?lang=en", Url("browserView"));

            Phone.Select("Account");
            Phone.Item("mvxRecyclerView", 2);
            // An image resource whose query has a job id opens no job. Navigating to the cart page
            // keeps the user in this web screen, under the My Profile title.
            Input(AndroidHost.PageResource("browserView", "https://jobs.portal.example/careersection/main/logo.png?jobid=VR-1002"));
            Assert.Contains("TextView \"My Profile\"", Input(AndroidHost.Navigate("browserView", "https://jobs.portal.example/careersection/main/mycart.ftl?lang=en")));
            Assert.EndsWith("mycart.ftl?lang=en", Url("browserView"));
        }

        [Theory]
        [InlineData("Asha Rao", "asha@mail.example", "+971501234567", true)]
        [InlineData("O'Neil-Ann", "a.b@c.co", "0501234", true)]
        [InlineData("R2D2", "asha@mail", "12ab", false)]
        [InlineData(" ", "asha mail@x.y", "+12345", false)]
        public void CardFieldsFollowTheirRules(string name, string email, string number, bool valid)
        {
            Assert.Equal(valid, UtilityMethods.IsValidName(name));
            Assert.Equal(valid, UtilityMethods.IsValidEmailId(email));
            Assert.Equal(valid, UtilityMethods.IsValidInternationNumber(number));
        }
    }
}
