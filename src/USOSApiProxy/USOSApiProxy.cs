using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using miriLio.Helpers;

namespace USOSApiProxy
{
    /// <summary>
    /// Client of the university's server. SignIn opens a session; its cookie, kept in the
    /// connector's cookie container, authenticates every later call. Answers are JSON, except the
    /// news, which come as XML. A failed call (an HTTP error, no session, no server) throws.
    /// </summary>
    public class USOSApiProxy
    {
        /// <summary>
        /// The server's address; the environment variable MIRILIO_API_URL overrides it.
        /// </summary>
        public const string DefaultUrl = "https://usos.uni.example/";

        public WebConnector connector = new WebConnector();

        public string lastLogin;

        public string lastPassword;

        string BaseUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("MIRILIO_API_URL") ?? DefaultUrl;
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        static string Day(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        async Task<T> Get<T>(string path)
        {
            var response = await connector.GetPage(new Uri(BaseUrl + path));
            return JsonConvert.DeserializeObject<T>(connector.GetString(response));
        }

        async Task<T> Post<T>(string path, Dictionary<string, string> data)
        {
            var response = await connector.PostPage(new Uri(BaseUrl + path), data);
            return JsonConvert.DeserializeObject<T>(connector.GetString(response));
        }

        public string ServiceExtUrl(string path)
        {
            return BaseUrl + path;
        }

        /// <summary>
        /// True for good credentials, false for wrong ones; the credentials of a successful
        /// sign-in are kept in lastLogin and lastPassword.
        /// </summary>
        public async Task<bool> SignIn(string login, string password)
        {
            var result = await Post<MyResult>("services/auth/signin", new Dictionary<string, string> { { "login", login }, { "password", password } });
            if (result.success)
            {
                lastLogin = login;
                lastPassword = password;
            }
            return result.success;
        }

        public Task<MyAccess> GetMyAccess()
        {
            return Get<MyAccess>("services/users/access");
        }

        public Task<UserProfileInfo> GetUserProfileInfo()
        {
            return Get<UserProfileInfo>("services/users/user");
        }

        public async Task<RssNews[]> GetNews()
        {
            var news = await HttpHelper.MakeRequest<RssNewsList>(BaseUrl + "services/news", "", connector.CookiesContainer);
            return news.items ?? new RssNews[0];
        }

        /// <summary>
        /// Events that take place on the days from "from" up to, but not including, "to".
        /// </summary>
        public Task<List<ZALROBEXEvent>> GetEvents(DateTime from, DateTime to)
        {
            return Get<List<ZALROBEXEvent>>(string.Format("services/calendar/events?from={0}&to={1}", Day(from), Day(to)));
        }

        /// <summary>
        /// The user's classes on the seven days from start's day.
        /// </summary>
        public Task<List<TimeTable>> GetUserTimeTable(DateTime start)
        {
            return Get<List<TimeTable>>(string.Format("services/tt/user?start={0}&days=7", Day(start)));
        }

        /// <summary>
        /// Cancelled classes from start's day up to, but not including, end's day (seven days
        /// when end is null): everyone's, or with onlyMine only those of the user's timetable.
        /// </summary>
        public Task<List<TimeTable>> GetCancelledClasses(DateTime start, DateTime? end = null, bool onlyMine = false)
        {
            return Get<List<TimeTable>>(string.Format("services/tt/cancelled?start={0}&end={1}&mine={2}",
                Day(start), Day(end ?? start.AddDays(7)), onlyMine ? "true" : "false"));
        }

        /// <summary>
        /// Cancels the meeting, or restores it when it is cancelled already.
        /// </summary>
        public Task<MyResult> CancellClasses(int unit_id, int group_number, string course_id, DateTime start_time)
        {
            return Post<MyResult>("services/tt/cancel", new Dictionary<string, string> {
                { "unit_id", unit_id.ToString(CultureInfo.InvariantCulture) },
                { "group_number", group_number.ToString(CultureInfo.InvariantCulture) },
                { "course_id", course_id },
                { "start_time", start_time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) }
            });
        }

        public Task<List<UsefullLink>> GetUsefullLinks()
        {
            return Get<List<UsefullLink>>("services/links");
        }

        public Task<UserCourseInfo> GetUsersGrades()
        {
            return Get<UserCourseInfo>("services/grades/terms");
        }

        /// <summary>
        /// The grades already fetched serve when they hold the term; otherwise the server is asked
        /// for that term alone.
        /// </summary>
        public async Task<UserCourseInfo> GetUsersGradesByTerm(UserTermsInfo term, UserCourseInfo grades)
        {
            if (grades != null && grades.course_editions.ContainsKey(term.id))
                return grades;
            return await Get<UserCourseInfo>("services/grades/terms?term_id=" + Uri.EscapeDataString(term.id));
        }

        public Task<List<PaymentInfo>> GetPayments()
        {
            return Get<List<PaymentInfo>>("services/payments");
        }

        /// <summary>
        /// The building's maps, map name to SVG; null when the building has none.
        /// </summary>
        public Task<Dictionary<string, string>> GetMap(string building_id)
        {
            return Get<Dictionary<string, string>>("services/maps/building?building_id=" + Uri.EscapeDataString(building_id));
        }

        /// <summary>
        /// The SVG of the campus the building stands on; null when there is none.
        /// </summary>
        public Task<string> GetCampusMap(string building_id)
        {
            return Get<string>("services/maps/campus?building_id=" + Uri.EscapeDataString(building_id));
        }

        public Task<MyResult> RegisterGCM(string id)
        {
            return Post<MyResult>("services/gcm/register", new Dictionary<string, string> { { "id", id } });
        }

        public Task<MyResult> UnRegisterGCM(string id)
        {
            return Post<MyResult>("services/gcm/unregister", new Dictionary<string, string> { { "id", id } });
        }
    }
}
