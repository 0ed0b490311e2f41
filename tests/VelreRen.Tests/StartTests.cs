/*
 * Starts the app and checks the root tab screen: its five navigation titles, the first tab's
 * content, and what each other tab shows when selected. It also checks that a language confirmed
 * from the Account list survives a restart on the same data folder.
 */
using Xunit;

namespace VelreRen.Tests
{
    [Collection("phone")]
    public class StartTests
    {
        [Fact]
        public void SplashGivesWayToTheTabRootWhoseFiveItemsEachShowTheirTab()
        {
            var screen = Phone.Start();

            Assert.StartsWith("== TabsRootView ==", screen);
            foreach (var title in new[] { "Explore", "Profile", "More", "Jobs", "Account" })
            {
                Assert.Contains("\"" + title + "\"", screen);
            }
            Assert.Contains("\"UAE Nationality\"", screen);
            // Each Select returns the screen after switching tabs. The Account screen must no
            // longer show the page that the Jobs tab loaded.
            Assert.Contains("Department of Health (1)", Phone.Select("Profile"));
            Assert.Contains("mysubmissions.ftl", Phone.Select("More"));
            Assert.Contains("PostData.aspx", Phone.Select("Jobs"));
            var more = Phone.Select("Account");
            Assert.Contains("\"Contact Us\"", more);
            Assert.DoesNotContain("PostData.aspx", more);
        }

        [Fact]
        public void LanguageChosenOnTheMoreTabHoldsForTheNextStart()
        {
            var dataFolder = Phone.NewDataFolder();
            Phone.Start(dataFolder);
            Phone.Select("Account");
            // Item 9 asks for confirmation, and Yes applies the change.
            Assert.Contains("[No] [Yes]", Phone.Item("mvxRecyclerView", 9));
            Phone.Answer("Yes");

            // Restarting on the same folder must show the labels of the chosen language instead of
            // the English ones.
            var screen = Phone.Start(dataFolder);

            Assert.Contains("\"Job\" [selected]", screen);
            Assert.Contains("\"Fresh Graduates\"", screen);
        }
    }
}
