// Stands in for the portal's REST API and its two SharePoint lists (employers, categories).
// Start: dotnet run --project stubs/PortalServer -- --urls http://127.0.0.1:5080
// The app reaches it when the environment variable PORTAL_API_URL holds that address.
namespace PortalServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            PortalServerHost.Build(args, null, false).Run();
        }
    }

    /// <summary>
    /// Builds the server, and starts and stops it in-process for tests:
    /// <c>using var server = PortalServerHost.Start();</c> then point PORTAL_API_URL at server.Url.
    /// </summary>
    public sealed class PortalServerHost : IDisposable
    {
        readonly WebApplication app;

        PortalServerHost(WebApplication app)
        {
            this.app = app;
            Url = app.Urls.First();
        }

        /// <summary>
        /// The address the server listens on, with the port it got (port 0 asks for a free one).
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Starts the server on the given address; the data folder defaults to data/ beside the
        /// assembly (the build copies it there).
        /// </summary>
        public static PortalServerHost Start(string url = "http://127.0.0.1:0", string dataFolder = null)
        {
            var app = Build(new[] { "--urls", url }, dataFolder, true);
            app.StartAsync().GetAwaiter().GetResult();
            return new PortalServerHost(app);
        }

        public static WebApplication Build(string[] args, string dataFolder, bool quiet)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (quiet)
            {
                builder.Logging.ClearProviders();
            }
            var app = builder.Build();
            PortalApi.Map(app, dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
            return app;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }
}
