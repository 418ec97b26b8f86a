// Stand-in for the university server's data: the data file, loaded with its dates moved to the
// week of the day the server starts, and what the calls change in it.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace UsosServer
{
    public class UsosStore
    {
        public const string SessionCookie = "USOSSID";

        const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";

        public JsonObject Data { get; }

        /// <summary>
        /// Session id to the signed-in user.
        /// </summary>
        public Dictionary<string, JsonObject> Sessions { get; } = new Dictionary<string, JsonObject>();

        /// <summary>
        /// GCM registration id to the id of the user signed in when it came (null if none).
        /// </summary>
        public Dictionary<string, string> GcmRegistrations { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Each error-log post, its form fields (os, msg, method, ex, st, l, url, resp).
        /// </summary>
        public List<Dictionary<string, string>> ErrorLogs { get; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// Every date of the file is moved by the days between its "base_date" and today.
        /// </summary>
        public UsosStore(string dataFile)
        {
            Data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            int shift = (DateTime.Today - DateTime.ParseExact((string)Data["base_date"], "yyyy-MM-dd", CultureInfo.InvariantCulture)).Days;
            ShiftDates(Data, shift);
        }

        static readonly Regex DatePattern = new Regex(@"^\d{4}-\d{2}-\d{2}(T\d{2}:\d{2}:\d{2})?$");

        static void ShiftDates(JsonNode node, int days)
        {
            if (node is JsonObject obj)
            {
                foreach (var key in obj.Select(p => p.Key).ToList())
                {
                    var child = obj[key];
                    if (child is JsonValue && child.GetValueKind() == System.Text.Json.JsonValueKind.String && DatePattern.IsMatch((string)child))
                        obj[key] = Shift((string)child, days);
                    else if (child != null)
                        ShiftDates(child, days);
                }
            }
            else if (node is JsonArray array)
            {
                foreach (var child in array)
                    if (child != null)
                        ShiftDates(child, days);
            }
        }

        static string Shift(string date, int days)
        {
            var moved = DateTime.Parse(date, CultureInfo.InvariantCulture).AddDays(days);
            return moved.ToString(date.Length == 10 ? "yyyy-MM-dd" : TimeFormat, CultureInfo.InvariantCulture);
        }

        static DateTime Time(JsonNode node)
        {
            return DateTime.Parse((string)node, CultureInfo.InvariantCulture);
        }

        static bool Has(JsonNode ids, string id)
        {
            return ids != null && ids.AsArray().Any(i => (string)i == id);
        }

        IEnumerable<JsonObject> Users
        {
            get { return Data["users"].AsArray().Select(u => u.AsObject()); }
        }

        /// <summary>
        /// A new session for the user with these credentials; null for wrong ones.
        /// </summary>
        public string SignIn(string login, string password)
        {
            var user = Users.FirstOrDefault(u => (string)u["login"] == login && (string)u["password"] == password);
            if (user == null)
                return null;
            string session = Guid.NewGuid().ToString("N");
            lock (this)
                Sessions[session] = user;
            return session;
        }

        public JsonObject UserOf(HttpContext ctx)
        {
            string session = ctx.Request.Cookies[SessionCookie];
            lock (this)
                return session != null && Sessions.TryGetValue(session, out var user) ? user : null;
        }

        /// <summary>
        /// The classes starting from "from" to before "to", of one user's timetable (as
        /// participant or lecturer) or of everyone's when userId is null; only the cancelled ones
        /// when asked.
        /// </summary>
        public JsonArray Classes(DateTime from, DateTime to, string userId, bool onlyCancelled)
        {
            lock (this)
            {
                var result = new JsonArray();
                foreach (var c in Data["classes"].AsArray().Select(c => c.AsObject()))
                {
                    var start = Time(c["start_time"]);
                    if (start < from || start >= to)
                        continue;
                    if (userId != null && !Has(c["participants"], userId) && !Has(c["lecturer_ids"], userId))
                        continue;
                    if (onlyCancelled && !((bool?)c["is_cancelled"] ?? false))
                        continue;
                    var item = c.DeepClone().AsObject();
                    item.Remove("participants");
                    item["is_cancelled"] = (bool?)c["is_cancelled"] ?? false;
                    item["pl_name"] = (string)c["pl_course_name"] + " - " + (string)c["pl_classtype_name"];
                    item["lecturers_info"] = new JsonArray(Users.Where(u => Has(c["lecturer_ids"], (string)u["id"]))
                        .Select(u => (JsonNode)new JsonObject { ["first_name"] = (string)u["profile"]["first_name"], ["last_name"] = (string)u["profile"]["last_name"] })
                        .ToArray());
                    result.Add(item);
                }
                return result;
            }
        }

        /// <summary>
        /// Cancels the meeting, or restores it if it is cancelled; null when done, else the reason
        /// for refusing.
        /// </summary>
        public string Cancel(JsonObject user, string unitId, string groupNumber, string courseId, DateTime startTime)
        {
            lock (this)
            {
                var c = Data["classes"].AsArray().Select(n => n.AsObject()).FirstOrDefault(n =>
                    n["unit_id"].ToString() == unitId && n["group_number"].ToString() == groupNumber
                    && (string)n["course_id"] == courseId && Time(n["start_time"]) == startTime);
                if (c == null)
                    return "Nie znaleziono zajęć";
                if (!Has(c["lecturer_ids"], (string)user["id"]) && !((bool?)user["cancel_all_classes"] ?? false))
                    return "Brak uprawnień do odwołania tych zajęć";
                c["is_cancelled"] = !((bool?)c["is_cancelled"] ?? false);
                c["updated_at"] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
                return null;
            }
        }

        /// <summary>
        /// Events taking place on a day from "from" to before "to"; date is the start.
        /// </summary>
        public JsonArray Events(DateTime from, DateTime to)
        {
            var result = new JsonArray();
            foreach (var e in Data["events"].AsArray().Select(e => e.AsObject()))
            {
                var start = Time(e["start_time"]);
                var end = e["end_time"] == null ? start : Time(e["end_time"]);
                if (start >= to || end < from)
                    continue;
                var item = e.DeepClone().AsObject();
                item["date"] = (string)e["start_time"];
                item["is_cancelled"] = (bool?)e["is_cancelled"] ?? false;
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// The user's terms (or the one asked for) and course editions with their grades, with the
        /// unit and class type names they refer to.
        /// </summary>
        public JsonObject Grades(JsonObject user, string termId)
        {
            var grades = user["grades"];
            var termIds = grades == null ? new List<string>() : grades["terms"].AsArray().Select(t => (string)t).Where(t => termId == null || t == termId).ToList();
            var editions = new JsonObject();
            foreach (var id in termIds)
                if (grades["course_editions"]?[id] != null)
                    editions[id] = grades["course_editions"][id].DeepClone();
            return new JsonObject
            {
                ["terms"] = new JsonArray(Data["terms"].AsArray().Where(t => termIds.Contains((string)t["id"])).Select(t => t.DeepClone()).ToArray()),
                ["course_editions"] = editions,
                ["unit_info"] = Data["unit_info"].DeepClone(),
                ["classtype_info"] = Data["classtype_info"].DeepClone()
            };
        }
    }
}
