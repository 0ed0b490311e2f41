// Stand-in only: the device's command language, one command a line, as the console device
// (stubs/AndroidDevice) reads it from stdin; tests can feed the same lines in-process:
//   var result = DeviceCommands.Execute("tap btnLogin");  // result.Output, result.Quit
// Each command calls AndroidHost (see there); DeviceCommands.Help lists them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Android.App
{
    public sealed class DeviceCommandResult
    {
        internal DeviceCommandResult(string output, bool printScreen, bool quit)
        {
            Output = output;
            PrintScreen = printScreen;
            Quit = quit;
        }

        /// <summary>Text to print before the screen (an error or the answer of help/log), or null.</summary>
        public string Output { get; }

        /// <summary>Whether the screen should be printed after this command.</summary>
        public bool PrintScreen { get; }

        public bool Quit { get; }
    }

    public static class DeviceCommands
    {
        public const string Help =
@"Commands (one a line; VIEW is an id name from Resource.Id or the text shown on the view,
""in quotes"" when it has spaces and more follows; VIEW#2 takes the second match):
  tap VIEW                    tap a view
  item N LIST                 tap item N (from 1) of a list (RecyclerView, ListView, Spinner)
  type VIEW TEXT              type TEXT into a text field or search box (replaces its text)
  submit VIEW                 press the keyboard's action key (search / done) in VIEW
  select ITEM                 select a bottom-navigation item by its title or id name
  tab TITLE                   select a tab by its title
  swipe VIEW left|right|up|down   swipe over a view (the finger moves that way)
  back                        the back key (closes a dialog, cancels a picker or permission first)
  answer BUTTON               press the open dialog's button (or list item) by its text
  grant | deny                answer the waiting permission request
  pick [PATH]                 answer the waiting file/image picker with a file; no PATH cancels
  network on|off              switch the device's network
  navigate WEBVIEW URL        the page in a web view follows a link or redirect to URL
  resource WEBVIEW URL        the page in a web view loads a resource from URL
  filechooser WEBVIEW         the page in a web view asks for a file
  pagepermission WEBVIEW audio|video   the page asks for the microphone or the camera
  wait [SECONDS]              let the app run for a while (default 1), then until idle
  screen                      print the screen again
  log                         print the app's log lines written since the last log
  help                        this text
  quit                        stop the app and leave
After each command the device runs the app until it is idle and prints the screen: the current
activity and its visible views (id name, type, text, image, web view URL, list items #1, #2 ...),
an open dialog with its buttons, and new toasts, started intents, errors and waiting requests.
Lines starting with # are comments.";

        /// <summary>Runs one command line; errors in the command come back as Output, not thrown.</summary>
        public static DeviceCommandResult Execute(string line)
        {
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                return new DeviceCommandResult(null, false, false);
            }
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "help":
                    case "?":
                        return new DeviceCommandResult(Help, false, false);
                    case "quit":
                    case "exit":
                        return new DeviceCommandResult(null, false, true);
                    case "screen":
                        return new DeviceCommandResult(null, true, false);
                    case "log":
                        var lines = AndroidHost.NewLogLines();
                        return new DeviceCommandResult(lines.Count == 0 ? "(no new log lines)" : string.Join(System.Environment.NewLine, lines), false, false);
                    case "tap":
                    case "click":
                        AndroidHost.Tap(Unquote(Require(rest, "tap VIEW")));
                        break;
                    case "item":
                        Item(rest);
                        break;
                    case "type":
                    {
                        var (view, text) = FirstAndRest(rest, "type VIEW TEXT");
                        AndroidHost.Type(view, Unquote(text));
                        break;
                    }
                    case "submit":
                    case "enter":
                        AndroidHost.Submit(Unquote(Require(rest, "submit VIEW")));
                        break;
                    case "select":
                        AndroidHost.SelectNavigationItem(Unquote(Require(rest, "select ITEM")));
                        break;
                    case "tab":
                        AndroidHost.SelectTab(Unquote(Require(rest, "tab TITLE")));
                        break;
                    case "swipe":
                        Swipe(rest);
                        break;
                    case "back":
                        AndroidHost.Back();
                        break;
                    case "answer":
                        AndroidHost.AnswerDialog(Unquote(Require(rest, "answer BUTTON")));
                        break;
                    case "grant":
                        AndroidHost.Grant();
                        break;
                    case "deny":
                        AndroidHost.Deny();
                        break;
                    case "pick":
                        AndroidHost.Pick(rest.Length == 0 ? null : Unquote(rest));
                        break;
                    case "network":
                        if (rest != "on" && rest != "off")
                        {
                            throw new DeviceInputException("network on|off");
                        }
                        AndroidHost.SetNetwork(rest == "on");
                        break;
                    case "navigate":
                    {
                        var (view, url) = FirstAndRest(rest, "navigate WEBVIEW URL");
                        AndroidHost.Navigate(view, Unquote(url));
                        break;
                    }
                    case "resource":
                    {
                        var (view, url) = FirstAndRest(rest, "resource WEBVIEW URL");
                        AndroidHost.PageResource(view, Unquote(url));
                        break;
                    }
                    case "filechooser":
                        AndroidHost.PageFileChooser(Unquote(Require(rest, "filechooser WEBVIEW")));
                        break;
                    case "pagepermission":
                    {
                        var (view, what) = FirstAndRest(rest, "pagepermission WEBVIEW audio|video");
                        AndroidHost.PagePermission(view, what.Trim().ToLowerInvariant());
                        break;
                    }
                    case "wait":
                        var seconds = rest.Length == 0 ? 1.0 : double.Parse(rest, CultureInfo.InvariantCulture);
                        AndroidHost.Wait(seconds);
                        break;
                    default:
                        return new DeviceCommandResult("! unknown command \"" + verb + "\" (help lists the commands)", false, false);
                }
            }
            catch (DeviceInputException e)
            {
                return new DeviceCommandResult("! " + e.Message, false, false);
            }
            catch (FormatException e)
            {
                return new DeviceCommandResult("! " + e.Message, false, false);
            }
            return new DeviceCommandResult(null, true, false);
        }

        private static void Item(string rest)
        {
            var tokens = Tokens(rest);
            tokens.RemoveAll(t => t == "of");
            if (tokens.Count != 2)
            {
                throw new DeviceInputException("item N LIST");
            }
            if (int.TryParse(tokens[0], out var n))
            {
                AndroidHost.TapItem(tokens[1], n);
            }
            else if (int.TryParse(tokens[1], out n))
            {
                AndroidHost.TapItem(tokens[0], n);
            }
            else
            {
                throw new DeviceInputException("item N LIST: N is a number from 1");
            }
        }

        private static void Swipe(string rest)
        {
            var last = rest.LastIndexOf(' ');
            if (last < 0)
            {
                throw new DeviceInputException("swipe VIEW left|right|up|down");
            }
            var view = Unquote(rest.Substring(0, last).Trim());
            SwipeDirection direction;
            switch (rest.Substring(last + 1).Trim().ToLowerInvariant())
            {
                case "left": direction = SwipeDirection.Left; break;
                case "right": direction = SwipeDirection.Right; break;
                case "up": direction = SwipeDirection.Up; break;
                case "down": direction = SwipeDirection.Down; break;
                default: throw new DeviceInputException("swipe VIEW left|right|up|down");
            }
            AndroidHost.Swipe(view, direction);
        }

        private static string Require(string rest, string usage)
        {
            if (rest.Length == 0)
            {
                throw new DeviceInputException("usage: " + usage);
            }
            return rest;
        }

        private static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        /// <summary>The first word (or "quoted words") and the rest of the line.</summary>
        private static (string first, string rest) FirstAndRest(string text, string usage)
        {
            text = text.Trim();
            string first;
            string rest;
            if (text.StartsWith("\"", StringComparison.Ordinal))
            {
                var end = text.IndexOf('"', 1);
                if (end < 0)
                {
                    throw new DeviceInputException("usage: " + usage);
                }
                first = text.Substring(1, end - 1);
                rest = text.Substring(end + 1);
            }
            else
            {
                var space = text.IndexOf(' ');
                if (space < 0)
                {
                    first = text;
                    rest = string.Empty;
                }
                else
                {
                    first = text.Substring(0, space);
                    rest = text.Substring(space + 1);
                }
            }
            if (first.Length == 0)
            {
                throw new DeviceInputException("usage: " + usage);
            }
            return (first, rest.StartsWith(" ", StringComparison.Ordinal) ? rest.Substring(1) : rest);
        }

        private static List<string> Tokens(string text)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            foreach (var c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    continue;
                }
                if (c == ' ' && !quoted)
                {
                    if (current.Length > 0)
                    {
                        tokens.Add(current.ToString());
                        current.Clear();
                    }
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0)
            {
                tokens.Add(current.ToString());
            }
            return tokens;
        }
    }
}
