// Stand-in only: the text rendering of the screen that the device prints after each command
// (AndroidHost.DescribeScreen). Example:
//
//   == TabsRootView ==
//   content_frame FrameLayout
//     txtTitle TextView "Home"
//     mvxRecyclerViewJobs MvxRecyclerView 3 items
//       #1 LinearLayout
//         TextView "Accountant"
//   bottom_navigation BottomNavigationView
//     navigationHome BottomNavigationItemView "Home" [selected]
//   -- dialog: "Language" "Change the language?" [No] [Yes]
//   -- toast: "Permission Not Granted"
//   -- intent (from TabsRootView): share: SEND type=text/plain TEXT="..."
//   -- waiting for the user: permission RECORD_AUDIO (grant | deny)
//   -- error: NullReferenceException: Object reference not set ... (at VelreRen.Droid...)
//
// A line is: [#item] [id name] Type [what it shows] [flags]. Views that are Gone, Invisible, or
// moved off by their own size are left out with everything under them; layouts without an id
// that show nothing of their own are left out but their children are shown. What a view shows
// comes from its virtual Describe(); what is under it from ScreenChildren (a ViewPager gives only
// its current page; a list's items are numbered from 1).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Views;

namespace Android.App
{
    public static class ScreenText
    {
        public const int MaxLength = 160;

        /// <summary>Text in quotes on one line, cut at MaxLength.</summary>
        public static string Quote(string text)
        {
            text = (text ?? string.Empty).Replace("\r\n", "\n").Replace("\r", "\n").Trim().Replace("\n", " ⏎ ");
            if (text.Length > MaxLength)
            {
                text = text.Substring(0, MaxLength) + "…";
            }
            return "\"" + text + "\"";
        }
    }

    public static class ScreenWriter
    {
        internal static string Write(IList<string> newToasts, IList<StartedIntent> newIntents, IList<Exception> newErrors)
        {
            var sb = new StringBuilder();
            var activity = AndroidHost.CurrentActivity;
            if (activity == null)
            {
                sb.AppendLine("== (no activity: the app is closed) ==");
            }
            else
            {
                var title = activity.Title != null ? " " + ScreenText.Quote(activity.Title) : string.Empty;
                var state = activity.State != ActivityState.Resumed ? " (" + activity.State.ToString().ToLowerInvariant() + ")" : string.Empty;
                sb.AppendLine("== " + activity.GetType().Name + title + state + " ==");
                foreach (var child in activity.Window.Content.ScreenChildren)
                {
                    WriteTree(sb, child, 0, null);
                }
            }
            foreach (var dialog in AndroidHost.Dialogs)
            {
                sb.AppendLine("-- dialog: " + dialog.DescribeDialog());
            }
            if (AndroidHost.PendingPermission != null)
            {
                sb.AppendLine("-- waiting for the user: " + AndroidHost.PendingPermission.Describe());
            }
            if (AndroidHost.PendingPicker != null)
            {
                sb.AppendLine("-- waiting for the user: " + AndroidHost.PendingPicker.Describe());
            }
            foreach (var toast in newToasts)
            {
                sb.AppendLine("-- toast: " + ScreenText.Quote(toast));
            }
            foreach (var intent in newIntents)
            {
                sb.AppendLine("-- intent" + (intent.From != null ? " (from " + intent.From + ")" : string.Empty) + ": " + intent.Describe());
            }
            foreach (var error in newErrors)
            {
                sb.AppendLine("-- error: " + DescribeError(error));
            }
            if (!AndroidHost.LastRunIdle)
            {
                sb.AppendLine("-- busy: the app was still working after " + AndroidHost.IdleTimeout.TotalSeconds + "s (outstanding: " + Android.OS.Looper.MainLooper.OutstandingOperations + ")");
            }
            return sb.ToString();
        }

        private static void WriteTree(StringBuilder sb, View view, int depth, int? itemNumber)
        {
            if (!view.IsOnScreen)
            {
                return;
            }
            var details = view.Describe();
            var listed = itemNumber != null || view.AlwaysListed || details != null;
            if (listed)
            {
                var parts = new List<string>();
                if (itemNumber != null)
                {
                    parts.Add("#" + itemNumber);
                }
                if (view.IdName != null)
                {
                    parts.Add(view.IdName);
                }
                parts.Add(TypeName(view.GetType()));
                if (!string.IsNullOrEmpty(details))
                {
                    parts.Add(details);
                }
                if (!view.Enabled)
                {
                    parts.Add("[disabled]");
                }
                if (view.Background != null)
                {
                    parts.Add("bg=" + view.Background.Description);
                }
                sb.Append(' ', depth * 2).AppendLine(string.Join(" ", parts));
            }
            var isList = view is IItemList;
            var number = 0;
            foreach (var child in view.ScreenChildren.ToList())
            {
                number++;
                WriteTree(sb, child, listed ? depth + 1 : depth, isList ? number : (int?)null);
            }
        }

        private static string TypeName(Type type)
        {
            var name = type.Name;
            var tick = name.IndexOf('`');
            return tick > 0 ? name.Substring(0, tick) : name;
        }

        private static string DescribeError(Exception e)
        {
            var where = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("at ", StringComparison.Ordinal) && !l.StartsWith("at System.", StringComparison.Ordinal) && !l.StartsWith("at Android.", StringComparison.Ordinal));
            var text = e.GetType().Name + ": " + e.Message;
            if (where != null)
            {
                text += " (" + where + ")";
            }
            if (e.InnerException != null)
            {
                text += " <- " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
            }
            return text;
        }
    }
}
