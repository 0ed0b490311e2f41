/*
 * Provides the test harness for starting and driving the app. A portal server starts once for the
 * test collection, and the app finds it through the PORTAL_API_URL environment variable. Static
 * helpers restart the app with its static state reset, then act on it by view id, list position,
 * navigation item, dialog button or back. Each input helper fails the test when the host finds no
 * target, then returns the new screen text so tests can assert on it. Passing the same data folder
 * to two Start calls carries the app's saved data across a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.App;
using AppBussinessEntities.Model;
using AppHelper;
using PortalServer;
using VelreRen.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelreRen.Tests
{
    /// <summary>
    /// The portal stand-in on a free loopback port, reached by the app only through
    /// PORTAL_API_URL.
    /// </summary>
    public sealed class Portal : IDisposable
    {
        /// <summary>
        /// The property initializer runs before the constructor body, so Url already exists when
        /// the environment variable is set.
        /// </summary>
        public PortalServerHost Server { get; } = PortalServerHost.Start();

        public Portal()
        {
            // Tests that point this variable somewhere else must set it back to Server.Url,
            // because it is process-wide and every later test reads it.
            Environment.SetEnvironmentVariable("PORTAL_API_URL", Server.Url);
        }

        public void Dispose() => Server.Dispose();
    }

    /// <summary>
    /// Every class marked Collection("phone") shares one Portal, created before the first of them
    /// runs and disposed after the last. With parallelization disabled they run one at a time,
    /// which the process-wide SharedData and environment variable require.
    /// </summary>
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Portal>
    {
    }

    /// <summary>
    /// Starts the app as the device does: MainApplication, the splash and Setup, in a fresh
    /// process state, then drives it with the device's input.
    /// </summary>
    public static class Phone
    {
        /// <summary>
        /// Clears the static SharedData flags so that login, list and filter state from an earlier
        /// test cannot leak into this start. Reusing an earlier data folder makes the start see
        /// what the previous run saved there.
        /// </summary>
        public static string Start(string dataFolder = null)
        {
            SharedData.IsLoggedUser = false;
            SharedData.IsFromRashid = false;
            SharedData.IsJobDetailsView = false;
            SharedData.CurrentRequisitionList = null;
            SharedData.FilterRequisition = new RequisitionFilter();
            SharedData.LastFetchAPILanguage = CurrentAppLanguage.English;
            // Empties the private static requisitionItems list by reflection. If the field is not
            // found, GetField returns null and SetValue throws, which fails the test.
            typeof(BusinessLogicLayer.ServiceManager).GetField("requisitionItems", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new List<RequisitionItem>());
            AndroidHost.Launch(typeof(MainApplication).Assembly, dataFolder ?? NewDataFolder());
            return Screen;
        }

        /// <summary>
        /// This only builds a unique path under the temp folder and creates nothing; callers that
        /// need the directory create it themselves.
        /// </summary>
        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "velreren-test-" + Guid.NewGuid().ToString("N"));

        public static string Screen => AndroidHost.DescribeScreen();

        /// <summary>
        /// Each input helper below asserts that the host found its target, failing with a message
        /// that names it, and then returns the screen description.
        /// </summary>
        public static string Tap(string view)
        {
            Assert.True(AndroidHost.Tap(view), "no view " + view);
            return Screen;
        }

        public static string Item(string list, int number)
        {
            Assert.True(AndroidHost.TapItem(list, number), "no item " + number + " in " + list);
            return Screen;
        }

        public static string Select(string item)
        {
            Assert.True(AndroidHost.SelectNavigationItem(item), "no navigation item " + item);
            return Screen;
        }

        public static string Answer(string button)
        {
            Assert.True(AndroidHost.AnswerDialog(button), "no dialog button " + button);
            return Screen;
        }

        /// <summary>
        /// Unlike the other helpers, Back asserts nothing about whether anything handled it.
        /// </summary>
        public static string Back()
        {
            AndroidHost.Back();
            return Screen;
        }
    }
}
