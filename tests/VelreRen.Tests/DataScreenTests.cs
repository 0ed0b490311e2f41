/*
 * Drives the job screens through a simulated phone (Phone, AndroidHost) backed by the portal
 * server of the "phone" collection fixture, and asserts on the text dump of each screen. It also
 * checks the view models directly over a small fixed job set. Tests share static state:
 * SharedData, the PORTAL_API_URL environment variable and the simulated network. xUnit runs tests
 * of one collection one at a time, so each test can reset that state and begin with Phone.Start().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using AppBussinessEntities.Model;
using AppHelper;
using MvvmCross;
using MvvmCross.Plugins.Core;
using Newtonsoft.Json;
using Playground.Core.Models;
using VelreRen.Core.Models;
using VelreRen.Core.ViewModels;
using Xunit;

namespace VelreRen.Tests
{
    /// <summary>
    /// The screens that show the portal's data, driven through the device, and the rules under
    /// them (job matching and order, picker counts and selection, filter labels).
    /// </summary>
    [Collection("phone")]
    public class DataScreenTests
    {
        /// <summary>
        /// The collection fixture; its Server.Url is what the offline test writes back into
        /// PORTAL_API_URL after pointing the app elsewhere.
        /// </summary>
        readonly Portal portal;

        public DataScreenTests(Portal portal)
        {
            this.portal = portal;
        }

        /// <summary>
        /// Looks up each text as a quoted string with an ordinal search, fails if any is absent
        /// (-1), then requires the positions to be ascending. Only the first occurrence counts, so
        /// a text that also appears earlier on the screen is found there.
        /// </summary>
        static void InOrder(string screen, params string[] texts)
        {
            var positions = texts.Select(t => screen.IndexOf("\"" + t + "\"", StringComparison.Ordinal)).ToList();
            Assert.DoesNotContain(-1, positions);
            Assert.Equal(positions.OrderBy(p => p), positions);
        }

        /// <summary>
        /// Fails unless the typing succeeded, then returns the screen as it stands afterwards.
        /// Typing "" clears a search box so the full list comes back.
        /// </summary>
        static string Type(string view, string text)
        {
            Assert.True(AndroidHost.Type(view, text));
            return Phone.Screen;
        }

        /// <summary>
        /// Goes to the employer tab, opens the given employer item, taps Careers and returns the
        /// resulting job list screen.
        /// </summary>
        static string OpenEmployerJobs(int employer)
        {
            Phone.Select("navigationMyJobs");
            Phone.Item("job_list", employer);
            return Phone.Tap("btnCareers");
        }

        [Fact]
        public void HomeShowsTheCategoriesAndOpensTheirListsTheSearchAndTheCard()
        {
            var home = Phone.Start();

            Assert.Contains("RecyclerViewBanner MvxRecyclerView 9 items", home);
            Assert.Contains("img=Fresh_Grad_Icon", home);
            InOrder(home, "Information Technology", "Engineering", "Medical Care", "Administration");
            Assert.DoesNotContain("Technology and Engineering", home);
            Assert.Contains("Recent Grads (2)", Phone.Item("RecyclerViewBanner", 2));
            Phone.Back();
            Assert.Contains("Information Technology (2)", Phone.Item("mvxRecyclerViewJobs", 1));
            Phone.Back();
            Assert.Contains("All Jobs (9)", Phone.Tap("ivSearch"));
            Phone.Back();
            Assert.Contains("etName", Phone.Tap("ivCard"));
            Phone.Back();
            // Once a BusinessCard is stored under "BusinessCard", the card button opens the
            // profile list instead of the empty form with etName.
            Mvx.IoCProvider.Resolve<IApplicationStorage>().AddOrUpdate("BusinessCard", JsonConvert.SerializeObject(new BusinessCard { Name = "Rahul Menon" }));
            var profile = Phone.Tap("ivCard");
            Assert.Contains("profile_list", profile);
            Assert.DoesNotContain("etName", profile);
            Assert.Empty(AndroidHost.Errors);
        }

        [Fact]
        public void JobListPutsHotJobsFirstNewestFirstNarrowsBySearchAndOpensTheDetail()
        {
            Phone.Start();

            var all = Phone.Tap("ivSearch");

            Assert.Contains("\"All Jobs (9)\"", all);
            InOrder(all, "Cyber Defense Analyst", "School Licensing Inspector", "Behavioral Support Assistant", "Pediatric Nurse",
                "Catalog Records Clerk", "Future Teachers Scholarship Program", "Data Modeling Analyst");
            Assert.Contains("\"Public Schools Office\"", all);
            Assert.Contains("\"A day ago\"", all);
            // The search ignores case: "NURSE" narrows the 9 jobs to 1, an unknown term gives 0,
            // and the empty text restores the list before item 4 is opened.
            Assert.Contains("\"All Jobs (1)\"", Type("searchview", "NURSE"));
            Assert.Contains("\"All Jobs (0)\"", Type("searchview", "no such job"));
            Type("searchview", "");
            var detail = Phone.Item("recycler_view", 4);
            Assert.Contains("\"Job Details\"", detail);
            Assert.Contains("\"Care for children on the day ward.\"", detail);
        }

        [Fact]
        public void JobListShowsTheLocalizedProblemOfflineOrWithTheServerDownAndLoadsLater()
        {
            Phone.Start();
            try
            {
                AndroidHost.SetNetwork(false);
                Assert.Contains("Looks like you are not connected to a network", Phone.Item("RecyclerViewBanner", 2));
                Phone.Answer("OK");
                Phone.Back();
                AndroidHost.SetNetwork(true);
                // With the network back on but the address changed, the message differs from the
                // offline one. The finally block restores both, so later tests in the collection
                // still reach the fixture's server.
                Environment.SetEnvironmentVariable("PORTAL_API_URL", "http://127.0.0.1:9");
                Assert.Contains("There seems to be a problem connecting to the network.", Phone.Item("RecyclerViewBanner", 2));
                Phone.Answer("OK");
                Phone.Back();
            }
            finally
            {
                AndroidHost.SetNetwork(true);
                Environment.SetEnvironmentVariable("PORTAL_API_URL", portal.Server.Url);
            }

            // Once the network and address are restored, the same banner loads its 2 jobs.
            Assert.Contains("\"Recent Grads (2)\"", Phone.Item("RecyclerViewBanner", 2));
        }

        [Fact]
        public void FilterSortsLabelsItsCriteriaAppliesResetsAndCancels()
        {
            Phone.Start();
            // The all-jobs screen offers no filter icon; the filter is reached from an employer's
            // job list.
            Assert.DoesNotContain("ivFilter", Phone.Tap("ivSearch"));
            Phone.Back();
            OpenEmployerJobs(3);

            var filter = Phone.Tap("ivFilter");
            Assert.Contains("spinnerSortBy MvxSpinner \"Posting Date\"", filter);
            // Counts the labels still reading "Select" in the grey colour. Here 11 do, but after
            // Reset (697) all 12 do, so one criterion already holds a value when the filter opens
            // from an employer.
            Assert.Equal(11, filter.Split("\"Select\" color=#5C7082").Length - 1);
            // Sets sort and order, picks two values of criterion 1 and one of criterion 12. The
            // labels then read "Multiple" and "No" in the accent colour #8F3E97.
            Phone.Item("spinnerSortBy", 3);
            Phone.Item("spinnerOrderBy", 1);
            Phone.Item("filter_list", 1);
            Phone.Item("picker_list", 1);
            Phone.Item("picker_list", 3);
            Phone.Back();
            Phone.Item("filter_list", 12);
            Phone.Item("picker_list", 1);
            filter = Phone.Back();
            Assert.Contains("\"Multiple\" color=#8F3E97", filter);
            Assert.Contains("\"No\" color=#8F3E97", filter);

            // Applying narrows the employer's 3 jobs to 1 and swaps the filter icon for its
            // selected image.
            var list = Phone.Tap("btnApply");
            Assert.Contains("\"Digital Government Authority (1)\"", list);
            Assert.Contains("\"Data Modeling Analyst\"", list);
            Assert.Contains("ivFilter ImageView img=header_compaign_filter_select_ic", list);

            Phone.Tap("ivFilter");
            // The sort chosen at 678 is still shown when the filter is reopened after Apply.
            Assert.Contains("spinnerSortBy MvxSpinner \"Job Title\"", Phone.Screen);
            Assert.Equal(12, Phone.Tap("btnReset").Split("\"Select\" color=#5C7082").Length - 1);
            // After Reset and then Cancel, the list shows all 3 of the employer's jobs again, in
            // the order checked below.
            Assert.Contains("\"Digital Government Authority (3)\"", Phone.Tap("btnCancel"));
            InOrder(Phone.Screen, "Cyber Defense Analyst", "Graduate Engineering Program Trainee", "Data Modeling Analyst");
        }

        [Fact]
        public void PickerCountsValuesNarrowsBySearchTogglesAndWritesTheChoiceOnBack()
        {
            Phone.Start();
            OpenEmployerJobs(1);
            Phone.Tap("ivFilter");

            // Opened from employer 1, the second criterion's picker shows that employer already
            // checked.
            Assert.Contains("\"Department of Health (1)\"\n    ImageView img=check", Phone.Item("filter_list", 2));
            Phone.Back();
            var hot = Phone.Item("filter_list", 12);
            // The two hot-job values with their counts, 5 + 4 = 9 jobs.
            InOrder(hot, "Hot Jobs", "No (5)", "Yes (4)");
            Phone.Back();
            var levels = Phone.Item("filter_list", 3);
            Assert.Contains("\"Education Level\"", levels);
            InOrder(levels, "Bachelor's Degree (3)", "Diploma (2)", "High School (2)", "Master's Degree (2)");
            // "diplo" matches Diploma without regard to case, and tapping the single result checks
            // it. Tapping item 4 twice checks and then unchecks it, leaving one check. Searching
            // "master" before Back shows that the written choice still holds Diploma even though
            // it is filtered out of view.
            Assert.Contains("picker_list MvxRecyclerView 1 item", Type("search_view_picker", "diplo"));
            Assert.Contains("img=check", Phone.Item("picker_list", 1));
            Assert.Contains("picker_list MvxRecyclerView (no items)", Type("search_view_picker", "zzz"));
            Type("search_view_picker", "");
            Phone.Item("picker_list", 4);
            Phone.Item("picker_list", 4);
            Assert.Single(Phone.Screen.Split("img=check").Skip(1));
            Type("search_view_picker", "master");
            var filter = Phone.Back();

            Assert.Contains("\"Diploma\" color=#8F3E97", filter);
            // Back writes the choice into the shared filter; Diploma's number is "2".
            Assert.Equal("2", SharedData.FilterRequisition.EducationLevel.Single().Number);
        }

        [Fact]
        public void JobDetailShowsSummaryAndInformationAppliesAndShares()
        {
            Phone.Start();
            Phone.Tap("ivSearch");
            Type("searchview", "engineering program");

            var summary = Phone.Item("recycler_view", 1);
            Assert.Contains("\"Graduate Engineering Program Trainee\"", summary);
            Assert.Contains("\"Bachelor's degree in engineering, graduated within a year.\"", summary);
            // The qualification HTML is shown without its tags.
            Assert.DoesNotContain("<p>", summary);
            Assert.True(AndroidHost.SelectTab("Job Information"));
            // Starts at frameContainer so that InOrder skips the same words shown earlier on the
            // summary tab.
            InOrder(Phone.Screen.Substring(Phone.Screen.IndexOf("frameContainer")), "Category", "Engineering", "Company", "Digital Government Authority", "Education Level",
                "Nationality", "Monthly Salary", "Schedule Time", "Posted on", "01 Oct 2026", "For People of Determination", "Expires", "On-going");
            Phone.Tap("imgCartClose");
            // The share is read from the last intent started, which carries the title as subject
            // and a link holding the job number.
            var share = AndroidHost.StartedIntents.Last().Describe();
            Assert.Contains("SUBJECT=\"Graduate Engineering Program Trainee\"", share);
            Assert.Contains("jobdetail.ftl?job=VR-1003", share);
            var apply = Phone.Tap("btnApply");
            Assert.Contains("\"Apply for Job\"", apply);
            Assert.Contains("reqNo=1003", apply);
        }

        [Fact]
        public void EmployersCountJobsOverTheirCodesNarrowBySearchAndOpenTheirJobs()
        {
            Phone.Start();

            var employers = Phone.Select("navigationMyJobs");
            // Employer counts include 0 for an employer with no jobs.
            InOrder(employers, "Department of Health (1)", "Education and Knowledge Department (3)", "Maritime Authority (0)");
            // The employer search matches Arabic text and a lower-case code as well as names.
            Assert.Contains("job_list MvxRecyclerView 1 item", Type("search_view", "الصحة"));
            Assert.Contains("job_list MvxRecyclerView 1 item", Type("search_view", "ekd"));
            Assert.Contains("job_list MvxRecyclerView (no items)", Type("search_view", "no such employer"));
            Type("search_view", "");
            var none = Phone.Item("job_list", 5);
            // An employer with no jobs gets a disabled grey Careers button, and tapping it opens
            // no job list.
            Assert.Contains("btnCareers Button \"Careers\" [disabled] bg=color #B0B7BE", none);
            Assert.Contains("wvDepartmentDesc WebView data \"Regulates ports and coastal shipping, from berth #1 to the outer anchorage.\"", none);
            Assert.DoesNotContain("recycler_view", Phone.Tap("btnCareers"));
            Phone.Back();
            var detail = Phone.Item("job_list", 2);
            Assert.Contains("tvDepartmentName TextView \"Education and Knowledge Department\"", detail);
            Assert.Contains("\"No. of post\"", detail);
            Assert.Contains("\"Oversees public schools and funds scholarships.\"", detail);
            Assert.Contains("btnCareers Button \"Careers\" bg=color #8F3E97", detail);

            var jobs = Phone.Tap("btnCareers");
            Assert.Contains("\"Education and Knowledge Department (3)\"", jobs);
            InOrder(jobs, "School Licensing Inspector", "Catalog Records Clerk", "Future Teachers Scholarship Program");
            // A null SearchTerm is treated as no search, so the single department stays listed.
            var cleared = new Tab2ViewModel { AllDepartmentList = { new BusinessLogicLayer.SharepointDepartmentItem() } };
            cleared.SearchTerm = null;
            Assert.Single(cleared.DepartmentList);
        }

        [Fact]
        public void ArabicRefetchesTheBritishListShowsArabicFieldsAndFlipsTheArrows()
        {
            Phone.Start();
            Phone.Tap("ivSearch");
            Phone.Back();
            Phone.Select("navigationProfile");
            Phone.Item("mvxRecyclerView", 9);

            var home = Phone.Answer("Yes");

            Assert.Contains("arrow_to ImageView img=home_arrow_left", home);
            Assert.Contains("\"تقنية المعلومات\"", home);
            var jobs = Phone.Tap("ivSearch");
            // Carriage returns are removed so the check for a newline right after the image works
            // on either line ending.
            Assert.Contains("menubtn ImageView img=DcBackButton\n", jobs.Replace("\r", ""));
            // After the switch to Arabic, the job list comes back with British spellings, and the
            // relative date "A day ago" is no longer shown.
            InOrder(jobs, "Cyber Defence Analyst", "Digital Government Authority (Programmes)", "Catalogue Records Clerk");
            Assert.DoesNotContain("Cyber Defense Analyst", jobs);
            Assert.DoesNotContain("A day ago", jobs);
            var employers = Phone.Select("navigationMyJobs");
            Assert.Contains("\"هيئة الحكومة الرقمية (3)\"", employers);
            Assert.Contains("img=DcCarousalArrowLeft", employers);
            Assert.Contains("\"تشرف على المدارس الحكومية وتمول المنح الدراسية.\"", Phone.Item("job_list", 2));
        }

        /// <summary>
        /// Builds a job opened on the given day of one month. Its organization has Number "3" +
        /// number, the letter as Code and "&lt;letter&gt; Office" as Title, so job "1" has Number
        /// "31", Code "A" and Title "A Office".
        /// </summary>
        static RequisitionItem Job(string number, string title, int day, bool hot, string organization) => new RequisitionItem
        {
            Number = number, Title = title, OpenDate = new DateTime(2026, 3, day), HotJob = hot, ExternalQualificationHTML = "",
            Organization = new RequisitionField { Number = "3" + number, Code = organization, Title = organization + " Office" },
        };

        /// <summary>
        /// Clerk (day 5, A), Analyst (day 9, hot, B), Nurse (day 1, hot, A), Buyer (day 7, B).
        /// </summary>
        static List<RequisitionItem> Jobs() => new List<RequisitionItem>
        {
            Job("1", "Clerk", 5, false, "A"), Job("2", "Analyst", 9, true, "B"), Job("3", "Nurse", 1, true, "A"), Job("4", "Buyer", 7, false, "B"),
        };

        /// <summary>
        /// Replaces the shared job list and filter, builds a JobsViewModel and applies the search.
        /// It returns the page title followed by the shown titles. The filter's organizations are
        /// the criteria the jobs must match.
        /// </summary>
        static List<string> Shown(SortbyType sort, OrderByType order, string search = "", params RequisitionField[] organizations)
        {
            SharedData.CurrentRequisitionList = Jobs();
            SharedData.FilterRequisition = new RequisitionFilter { IsFilterEnabled = true, SortbyType = sort, OrderByType = order };
            SharedData.FilterRequisition.Organization.AddRange(organizations);
            var jobs = new JobsViewModel(null) { NavigatedMenu = new MenuModel { Title = "Jobs" } };
            jobs.FilteredList(search);
            return jobs.JobRequisitionList.Select(j => j.Title).Prepend(jobs.PageTitle).ToList();
        }

        [Fact]
        public void JobsAreMatchedByNumberOrCodeAndSearchAndOrderedHotFirstBySortAndOrder()
        {
            Phone.Start();

            // Hot jobs come first: Analyst (day 9) and Nurse (day 1) descending, then Buyer (7)
            // and Clerk (5). Ascending gives Nurse, Analyst, Clerk, Buyer. By title, each group is
            // alphabetical; Relavancy keeps the list order 1, 2, 3, 4 and does not move hot jobs
            // first.
            Assert.Equal(new[] { "Jobs (4)", "Analyst", "Nurse", "Buyer", "Clerk" }, Shown(SortbyType.PostingDate, OrderByType.Descending));
            Assert.Equal(new[] { "Jobs (4)", "Nurse", "Analyst", "Clerk", "Buyer" }, Shown(SortbyType.PostingDate, OrderByType.Ascending));
            Assert.Equal(new[] { "Jobs (4)", "Analyst", "Nurse", "Buyer", "Clerk" }, Shown(SortbyType.JobTitle, OrderByType.Ascending));
            Assert.Equal(new[] { "Jobs (4)", "Nurse", "Analyst", "Clerk", "Buyer" }, Shown(SortbyType.JobTitle, OrderByType.Descending));
            Assert.Equal(new[] { "Jobs (4)", "Clerk", "Analyst", "Nurse", "Buyer" }, Shown(SortbyType.Relavancy, OrderByType.Descending));
            // Number "A" matches Clerk and Nurse through their organization Code, and "34" matches
            // Buyer through its organization Number. This leaves 3 jobs: hot Nurse, then Buyer (7)
            // and Clerk (5).
            Assert.Equal(new[] { "Jobs (3)", "Nurse", "Buyer", "Clerk" },
                Shown(SortbyType.PostingDate, OrderByType.Descending, "", new RequisitionField { Number = "A" }, new RequisitionField { Number = "34" }));
            // The search matches organization titles without regard to case: "B Office" gives
            // Analyst (hot) and Buyer.
            Assert.Equal(new[] { "Jobs (2)", "Analyst", "Buyer" }, Shown(SortbyType.PostingDate, OrderByType.Descending, "b OFFICE"));

            // Relies on the job list left by the last Shown call. The urgent-job filter keeps only
            // the two hot jobs and marks the filter as applied.
            SharedData.FilterRequisition = new RequisitionFilter { Filter = CodeTypeStatus.UrgentJob };
            var hot = new JobsViewModel(null) { NavigatedMenu = new MenuModel { Title = "Hot" } };
            hot.FilteredList();
            Assert.Equal(new[] { "Analyst", "Nurse" }, hot.JobRequisitionList.Select(j => j.Title));
            Assert.True(hot.IsFilterApplied);
        }

        static AdvancePickerViewModel Picker(FilterPropertyType property, AdvancePickerSelectionType selection)
        {
            var picker = new AdvancePickerViewModel();
            picker.Prepare(new AdvancePickerParam { Title = "Pick", PropertyName = property, PickerSelectionType = selection });
            return picker;
        }

        [Fact]
        public void PickerCountsDistinctValuesKeepsTheChosenAndSelectsOneOrMany()
        {
            Phone.Start();
            SharedData.CurrentRequisitionList = Jobs();
            SharedData.FilterRequisition = new RequisitionFilter();
            // "32" is the organization of Analyst (B), so B starts selected.
            SharedData.FilterRequisition.Organization.Add(new RequisitionField { Number = "32" });

            var organizations = Picker(FilterPropertyType.Organization, AdvancePickerSelectionType.Multiple);
            // One entry per distinct organization with its job count: A from Clerk and Nurse, B
            // from Analyst and Buyer.
            Assert.Equal(new[] { "A Office (2)", "B Office (2)" }, organizations.GroupItems.Select(i => i.Title));
            Assert.Equal(new[] { false, true }, organizations.GroupItems.Select(i => i.IsSelected));
            Assert.Equal(new[] { "No (2)", "Yes (2)" }, Picker(FilterPropertyType.HotJobs, AdvancePickerSelectionType.Multiple).GroupItems.Select(i => i.Title));

            // In Multiple mode, selecting A keeps B selected. In Single mode, selecting one entry
            // leaves only it selected, and selecting it again clears it.
            organizations.SelectedCommandExecute(organizations.GroupItems[0]);
            Assert.All(organizations.GroupItems, i => Assert.True(i.IsSelected));
            var single = Picker(FilterPropertyType.Organization, AdvancePickerSelectionType.Single);
            single.SelectedCommandExecute(single.GroupItems[0]);
            Assert.Equal(new[] { true, false }, single.GroupItems.Select(i => i.IsSelected));
            single.SelectedCommandExecute(single.GroupItems[0]);
            Assert.DoesNotContain(single.GroupItems, i => i.IsSelected);

            // Submit writes the selections in picker order. A carries "31", Clerk's organization
            // number, because Clerk is the first job with Code A.
            organizations.SubmitCommandExecuted();
            Assert.Equal(new[] { "31", "32" }, SharedData.FilterRequisition.Organization.Select(f => f.Number));
        }

        [Fact]
        public void FilterLabelsEachCriterionSelectItsOneTitleOrMultiple()
        {
            Phone.Start();
            // One JobField gives its Description as the label, and two Salary entries give
            // "Multiple". The other 10 of the 12 labels read "Select". The order, left unset,
            // shows "Descending".
            SharedData.FilterRequisition = new RequisitionFilter { SortbyType = SortbyType.JobTitle };
            SharedData.FilterRequisition.JobField.Add(new RequisitionField { Description = "Teaching" });
            SharedData.FilterRequisition.Salary.AddRange(new[] { new RequisitionField(), new RequisitionField() });

            var filter = new FilterViewModel();
            filter.Prepare();

            var labels = filter.FilterList.ToDictionary(f => f.Key, f => f.Value);
            Assert.Equal(12, labels.Count);
            Assert.Equal("Teaching", labels["JobField"]);
            Assert.Equal("Multiple", labels["MonthlySalary"]);
            Assert.Equal(10, labels.Values.Count(v => v == "Select"));
            Assert.Equal("Job Title", filter.SelectedSortedBy);
            Assert.Equal("Descending", filter.SelectedOrderBy);
        }
    }
}
