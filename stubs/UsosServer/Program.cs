// Stand-in for the university's server behind the app's USOSApiProxy client, and for the
// error-log service that Helpers/Logger posts to. It serves the JSON data file it is started
// with, on 127.0.0.1, and keeps sessions, cancellations, GCM registrations and log posts in
// memory.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace UsosServer
{
    public static class UsosServerHost
    {
        /// <summary>
        /// Starts the server on url (e.g. "http://127.0.0.1:0") and returns once it listens;
        /// app.Urls then holds the bound address, and app.Services the UsosStore.
        /// </summary>
        public static WebApplication Start(string dataFile, string url)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var store = new UsosStore(dataFile);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            MapRoutes(app, store);
            app.Start();
            return app;
        }

        /// <summary>
        /// UsosServer [data-file] [--urls http://127.0.0.1:PORT]; the data file defaults to
        /// sample-data.json beside the program, the port to a free one. Prints the bound address.
        /// </summary>
        public static void Main(string[] args)
        {
            string dataFile = Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            string url = "http://127.0.0.1:0";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                    url = args[++i];
                else
                    dataFile = args[i];
            }
            var app = Start(dataFile, url);
            Console.WriteLine("Listening on " + string.Join(" ", app.Urls));
            app.WaitForShutdown();
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static IResult Json(JsonNode node)
        {
            return Results.Text(node == null ? "null" : node.ToJsonString(JsonOptions), "application/json; charset=utf-8");
        }

        static IResult Result(bool success, string error = null)
        {
            return Json(new JsonObject { ["success"] = success, ["error_message"] = error });
        }

        static IResult NoSession()
        {
            return Results.Text("{\"error\":\"Brak sesji\"}", "application/json; charset=utf-8", null, StatusCodes.Status401Unauthorized);
        }

        static DateTime Day(HttpContext ctx, string name)
        {
            return DateTime.ParseExact(ctx.Request.Query[name].ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        static void MapRoutes(WebApplication app, UsosStore store)
        {
            app.MapPost("/services/auth/signin", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                string session = store.SignIn(form["login"], form["password"]);
                if (session == null)
                    return Result(false, "Nieprawidłowy login lub hasło");
                ctx.Response.Cookies.Append(UsosStore.SessionCookie, session);
                return Result(true);
            });

            app.MapGet("/services/users/user", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                return user == null ? NoSession() : Json(user["profile"].DeepClone());
            });

            app.MapGet("/services/users/access", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                if (user == null)
                    return NoSession();
                return Json(new JsonObject { ["user_id"] = (string)user["id"], ["cancell_all_classes"] = (bool?)user["cancel_all_classes"] ?? false });
            });

            app.MapGet("/services/tt/user", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                if (user == null)
                    return NoSession();
                var start = Day(ctx, "start");
                return Json(store.Classes(start, start.AddDays(int.Parse(ctx.Request.Query["days"])), (string)user["id"], false));
            });

            app.MapGet("/services/tt/cancelled", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                if (user == null)
                    return NoSession();
                string mine = ctx.Request.Query["mine"];
                return Json(store.Classes(Day(ctx, "start"), Day(ctx, "end"), mine == "true" ? (string)user["id"] : null, true));
            });

            app.MapPost("/services/tt/cancel", async (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                if (user == null)
                    return NoSession();
                var form = await ctx.Request.ReadFormAsync();
                string error = store.Cancel(user, form["unit_id"], form["group_number"], form["course_id"],
                    DateTime.Parse(form["start_time"], CultureInfo.InvariantCulture));
                return Result(error == null, error);
            });

            app.MapGet("/services/calendar/events", (HttpContext ctx) => Json(store.Events(Day(ctx, "from"), Day(ctx, "to"))));

            app.MapGet("/services/grades/terms", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                return user == null ? NoSession() : Json(store.Grades(user, ctx.Request.Query["term_id"]));
            });

            app.MapGet("/services/payments", (HttpContext ctx) =>
            {
                var user = store.UserOf(ctx);
                return user == null ? NoSession() : Json(user["payments"]?.DeepClone() ?? new JsonArray());
            });

            app.MapGet("/services/links", () => Json(store.Data["links"].DeepClone()));

            app.MapMethods("/services/news", new[] { "GET", "POST" }, () =>
            {
                var xml = new XElement("xml", store.Data["news"].AsArray().Select(item =>
                    new XElement("item", item.AsObject().Select(field => new XElement(field.Key, (string)field.Value)))));
                return Results.Text(xml.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
            });

            app.MapGet("/services/maps/building", (string building_id) => Json(store.Data["building_maps"][building_id]?.DeepClone()));

            // A building's campus is the part of its id before "/": "WOY/21" stands on "WOY".
            app.MapGet("/services/maps/campus", (string building_id) => Json(store.Data["campus_maps"][building_id.Split('/')[0]]?.DeepClone()));

            app.MapPost("/services/gcm/register", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                var user = store.UserOf(ctx);
                lock (store)
                    store.GcmRegistrations[form["id"]] = user == null ? null : (string)user["id"];
                return Result(true);
            });

            app.MapPost("/services/gcm/unregister", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                lock (store)
                    store.GcmRegistrations.Remove(form["id"]);
                return Result(true);
            });

            app.MapPost("/errorlog/logerror.php", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                int number;
                lock (store)
                {
                    store.ErrorLogs.Add(form.ToDictionary(f => f.Key, f => f.Value.ToString()));
                    number = store.ErrorLogs.Count;
                }
                return Json(new JsonObject { ["success"] = true, ["code"] = "EDB#" + number, ["description"] = "Zapisano zgłoszenie" });
            });
        }
    }
}
