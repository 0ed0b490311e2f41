// Stand-in for the phone: launches the app (VelreRen.Droid) on the Android stand-in, runs its main
// looper, then takes one command a line from stdin (DeviceCommands: tap, item, type, select, tab,
// swipe, back, answer, grant/deny, pick, network, quit ...) and prints the screen as text after
// each. Options: --data DIR (the phone's storage; default $VELREREN_DEVICE_DATA or
// <temp>/velreren-device), --resources DIR and --assets DIR (default: the app project's
// Resources/ and Assets/), --app ASSEMBLY (default VelreRen.Droid), --timeout SECONDS (how long a
// command waits for the app to get idle, default 30), --no-echo (do not repeat commands read from
// a pipe), help.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Android.App;

namespace AndroidDevice
{
    public static class Program
    {
        private const string Usage =
@"usage: AndroidDevice [--data DIR] [--resources DIR] [--assets DIR] [--app ASSEMBLY] [--timeout SECONDS] [--no-echo] [help]
Launches the app, prints its screen, then reads one command a line from stdin.";

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            string data = null, resources = null, assets = null, app = "VelreRen.Droid";
            double timeout = 30;
            bool echo = Console.IsInputRedirected;
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--data": data = Next(); break;
                    case "--resources": resources = Next(); break;
                    case "--assets": assets = Next(); break;
                    case "--app": app = Next(); break;
                    case "--timeout": timeout = double.Parse(Next(), System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--no-echo": echo = false; break;
                    case "--echo": echo = true; break;
                    case "help":
                    case "--help":
                    case "-h":
                        Console.WriteLine(Usage);
                        Console.WriteLine();
                        Console.WriteLine(DeviceCommands.Help);
                        return 0;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }

            AndroidHost.IdleTimeout = TimeSpan.FromSeconds(timeout);
            try
            {
                var assembly = Assembly.Load(app);
                AndroidHost.Launch(assembly, data, resources, assets);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The app could not be launched: " + e);
                return 1;
            }
            Console.WriteLine("(data folder: " + AndroidHost.DataFolder + "; type help for the commands)");
            Console.Write(AndroidHost.DescribeScreen());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                }
                var result = DeviceCommands.Execute(line);
                if (result.Output != null)
                {
                    Console.WriteLine(result.Output);
                }
                if (result.Quit)
                {
                    break;
                }
                if (result.PrintScreen)
                {
                    Console.Write(AndroidHost.DescribeScreen());
                }
            }
            AndroidHost.Stop();
            return 0;
        }
    }
}
