// Tests of the rules the jobs rest on: date texts, the calendar's all-day events, the checklist's
// units, the programme order, the payment groups, the maps, the error-log code and the client's
// error paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using miriLio.Helpers;
using USOSApiProxy;
using Xamarin.Forms;
using Xunit;
using static miriLio.Tests.AppFixture;

namespace miriLio.Tests
{
    /// <summary>
    /// xUnit runs the tests of the "app" collection one at a time and gives them all the same
    /// AppFixture, so each test that edits the fixture's data must put it back before it ends.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        readonly AppFixture f;

        public RuleTests(AppFixture f)
        {
            this.f = f;
            // Every expected string below is written for Polish: weekday names such as "Wtorek",
            // month names such as "marca" and amounts with a decimal comma such as "60,00 zł" only
            // match under pl-PL.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
        }

        [Fact]
        public void DatesNameTodayTomorrowAndYesterday()
        {
            // 8.25 hours puts the time at 08:15, and the 1.5 hours added later gives the 09:45 end
            // time.
            var today = DateTime.Today.AddHours(8.25);
            foreach (var (day, word) in new[] { (0, "Dzisiaj"), (1, "Jutro"), (-1, "Wczoraj") })
            {
                var date = today.AddDays(day);
                var tail = ", " + date.ToString("dd-MM-yyyy") + ")";
                // The word is followed by the weekday's name with its first letter upper-cased,
                // taken from the same culture, then the date as dd-MM-yyyy inside the parentheses.
                Assert.StartsWith(word + ", (" + char.ToUpper(date.ToString("dddd")[0]), DateToStringFormatter.FormatDate(date));
                Assert.EndsWith(tail, DateToStringFormatter.FormatDate(date));
                Assert.StartsWith(word + " 08:15, (", DateToStringFormatter.FormatDateTime(date));
                Assert.EndsWith(tail, DateToStringFormatter.FormatDateTime(date));
                // Within one day, FormatTimeSpan uses the word in lower case and turns "dzisiaj"
                // into "dziś", so for tomorrow the expected text is "jutro 08:15 - 09:45 " with a
                // trailing space.
                Assert.Equal(word.ToLower().Replace("dzisiaj", "dziś") + " 08:15 - 09:45 ", DateToStringFormatter.FormatTimeSpan(date, date.AddHours(1.5)));
            }
            // A date far from today gets no relative word, only the capitalized weekday and the
            // date in parentheses.
            var other = new DateTime(2019, 3, 5, 10, 0, 0);
            Assert.Equal("Wtorek (05-03-2019)", DateToStringFormatter.FormatDate(other));
            Assert.Equal("Wtorek 10:00 (05-03-2019)", DateToStringFormatter.FormatDateTime(other));
        }

        [Fact]
        public void SpansLeaveOutTheCurrentYear()
        {
            var year = DateTime.Now.Year;
            // With DateTime.MinValue as the end, FormatDaySpan gives the same text as FormatDate
            // for the start day.
            Assert.Equal("Wtorek (05-03-2019)", DateToStringFormatter.FormatDaySpan(new DateTime(2019, 3, 5), DateTime.MinValue));
            // A span that crosses into another year shows both full dates.
            Assert.Equal("30-12-2019 - 02-01-2020", DateToStringFormatter.FormatDaySpan(new DateTime(2019, 12, 30), new DateTime(2020, 1, 2)));
            // Within one year, the month names are in the genitive and the year is written once at
            // the end, followed by a space; within one month, the month name is written once (next
            // assertion).
            Assert.Equal("30 marca - 02 kwietnia 2019 ", DateToStringFormatter.FormatDaySpan(new DateTime(2019, 3, 30), new DateTime(2019, 4, 2)));
            Assert.Equal("05 - 09 marca 2019 ", DateToStringFormatter.FormatDaySpan(new DateTime(2019, 3, 5), new DateTime(2019, 3, 9)));
            // The same spans in the current year leave the year out.
            Assert.Equal("30 marca - 02 kwietnia ", DateToStringFormatter.FormatDaySpan(new DateTime(year, 3, 30), new DateTime(year, 4, 2)));
            Assert.Equal("05 - 09 marca ", DateToStringFormatter.FormatDaySpan(new DateTime(year, 3, 5), new DateTime(year, 3, 9)));

            var start = new DateTime(2019, 3, 5, 10, 0, 0);
            // A one-day span outside the current year starts with the weekday in lower case and
            // the full date.
            Assert.Equal("wtorek, 05-03-2019 10:00 - 11:30 ", DateToStringFormatter.FormatTimeSpan(start, start.AddHours(1.5)));
            // A span over more than one day shows the date and time at both ends; the double space
            // before the dash is part of the expected output.
            Assert.Equal("05-03-2019 10:00  - 06-03-2019 11:30 ", DateToStringFormatter.FormatTimeSpan(start, start.AddHours(25.5)));
            // November is used when the current month is before July, and February otherwise, so
            // the date always falls months away from today. The expected text then has no year and
            // no leading zero on the day, for example "wtorek, 10 lutego 10:00 - 11:30 ".
            var thisYear = new DateTime(year, DateTime.Now.Month < 7 ? 11 : 2, 10, 10, 0, 0);
            Assert.Equal(thisYear.ToString("dddd, d MMMM") + " 10:00 - 11:30 ", DateToStringFormatter.FormatTimeSpan(thisYear, thisYear.AddHours(1.5)));
        }

        [Fact]
        public void AllDayEventsComeFirstOnEachDayTheySpanInTheWindow()
        {
            var today = DateTime.Today;
            // The events are added straight into the fixture's shared store, so the finally block
            // removes them even when an assertion fails.
            var events = f.Store.Data["events"].AsArray();
            // Each test event runs from midnight of one day offset to midnight of another and is
            // marked as all-day.
            JsonObject Event(string title, int from, int to) => new JsonObject
            {
                ["title"] = title,
                ["start_time"] = today.AddDays(from).ToString("yyyy-MM-ddTHH:mm:ss"),
                ["end_time"] = today.AddDays(to).ToString("yyyy-MM-ddTHH:mm:ss"),
                ["full_day_event"] = 1
            };
            // "Sesja" began three days ago, but it must be listed only on today and tomorrow.
            // "Remont" lasts until day 30, but it must appear only on days 5 and 6, because day 7
            // is outside the shown window.
            var started = Event("Sesja", -3, 1);
            var late = Event("Remont", 5, 30);
            events.Add(started);
            events.Add(late);
            try
            {
                var screen = f.Open("123456", "student1", "Kalendarz").Text;
                // On each day the all-day event comes before the timed events, and the bracketed
                // numbers keep counting up across the days.
                Shows("— " + Day(today) + " —\n    [2] Sesja\n    [3] 12:00 · Dzień otwarty wydziału", screen);
                Shows("— " + Day(today.AddDays(1)) + " —\n    [4] Sesja\n    [5] Zapisy na egzaminy", screen);
                Assert.Equal(2, screen.Split("Sesja").Length - 1);
                Shows("— " + Day(today.AddDays(5)) + " —\n    [9] Remont", screen);
                Shows("— " + Day(today.AddDays(6)) + " —\n    [10] Remont", screen);
                Assert.DoesNotContain(Day(today.AddDays(7)), screen);
            }
            finally
            {
                events.Remove(started);
                events.Remove(late);
            }
        }

        /// <summary>
        /// GetChecklistItems is looked up by name in the app assembly and called with a null
        /// target, so it has to stay static, keep that name and take a single student_programmes
        /// argument.
        /// </summary>
        static List<TodoItem> Checklist(string id, string mode, string level)
        {
            var sp = new student_programmes
            {
                status = "active",
                programme = new Programme { id = id, mode_of_studies = new LangString { pl = mode }, level_of_studies = new LangString { pl = level } }
            };
            var get = typeof(App).Assembly.GetType("miriLio.CheckListPage").GetMethod("GetChecklistItems");
            return (List<TodoItem>)get.Invoke(null, new object[] { sp });
        }

        /// <summary>
        /// The dean's office room depends on the faculty prefix, and for WF-PS also on the mode. A
        /// null library means no "Biblioteka wydziałowa" item is produced, while "/" means the item
        /// exists with that room id. The social-aid room is "002" or "003" depending on the faculty
        /// and the level. An unknown prefix such as "XX" still gets a dean item, with room "/".
        /// </summary>
        [Theory]
        [InlineData("WMP-MAT", "stacjonarne", "pierwszego stopnia", "WOY/21/113", "WOY/21/113", "003")]
        [InlineData("WF-PS", "niestacjonarne", "drugiego stopnia", "WOY/14/1407", null, "003")]
        [InlineData("WF-PS", "stacjonarne", "drugiego stopnia", "WOY/23/301", null, "003")]
        [InlineData("WF-OB", "niestacjonarne", "pierwszego stopnia", "WOY/23/301", "/", "003")]
        [InlineData("WNHIS-AR", "stacjonarne", "pierwszego stopnia", "WOY/23/223", "WOY/23/110", "002")]
        [InlineData("WPK-PRA", "stacjonarne", "jednolite magisterskie", "DEW/BS/047", null, "002")]
        [InlineData("WPK-DOK", "stacjonarne", "studia doktoranckie", "DEW/BS/047", null, "003")]
        [InlineData("XX", "stacjonarne", "pierwszego stopnia", "/", null, "002")]
        public void ChecklistUnitsFollowFacultyModeAndLevel(string id, string mode, string level, string dean, string library, string socialRoom)
        {
            var items = Checklist(id, mode, level);
            Assert.Equal(dean, items.Single(i => i.Name == "Dziekanat").FullRoomId);
            Assert.Equal(library, items.SingleOrDefault(i => i.Name == "Biblioteka wydziałowa")?.FullRoomId);
            Assert.Equal(socialRoom, items.Single(i => i.Name == "Dział Pomocy Materialnej").Room);
            // Each generated item carries the id of the programme it was built for.
            Assert.All(items, i => Assert.Equal(id, i.ProgrammeId));
        }

        [Fact]
        public void ChecklistKeepsSavedNotesByNameAndTicksFinishedProgrammes()
        {
            f.Boot();
            // A saved row matching both the name and the programme must pass its notes, its done
            // flag and its ID into the new list. The other two rows differ in the name suffix or
            // in the programme and must be ignored.
            App.Database.SaveItem(new TodoItem { Name = "Biuro Karier", ProgrammeId = "WSR-NOTES", Notes = "Zaświadczenie", Done = true });
            App.Database.SaveItem(new TodoItem { Name = "Biuro Karier (stare)", ProgrammeId = "WSR-NOTES", Notes = "Stare", Done = true });
            App.Database.SaveItem(new TodoItem { Name = "Dziekanat", ProgrammeId = "WSR-INNE", Done = true });
            var items = Checklist("WSR-NOTES", "stacjonarne", "pierwszego stopnia");
            var career = items.Single(i => i.Name == "Biuro Karier");
            Assert.Equal(("Zaświadczenie", true), (career.Notes, career.Done));
            Assert.True(career.ID > 0);
            // The programme prefix "WSR" yields six items, and only the one restored from the
            // database is done.
            Assert.Equal(6, items.Count);
            Assert.Single(items, i => i.Done);

            // Saving every item of WNP-PED as done gives that programme the checked icon on the
            // "Obiegówka" list. Matematyka is not all done, so it must not get the icon.
            foreach (var item in Checklist("WNP-PED", "niestacjonarne", "pierwszego stopnia"))
            {
                item.Done = true;
                App.Database.SaveItem(item);
            }
            var screen = f.Open("123456", "student1", "Studia", "Obiegówka").Text;
            Shows("Pedagogika, studia niestacjonarne I stopnia {niebieski} · (checked_light.png)", screen);
            Assert.DoesNotContain("Matematyka, studia stacjonarne I stopnia {niebieski} · (checked", screen);
        }

        [Fact]
        public void ProgrammesAreOrderedByStatus()
        {
            // The mapping's numeric values set the display order: active first, cancelled last.
            // The two finished states share one value.
            var map = StudiesPage.GetProgrammeStatusMapping();
            Assert.Equal(new[] { "active", "graduated_before_diploma", "graduated_end_of_study", "graduated_diploma", "cancelled" },
                map.OrderBy(p => p.Value.Value).Select(p => p.Key));
            Assert.Equal(map["graduated_end_of_study"], map["graduated_diploma"]);

            JsonNode Programme(string status, string name) => new JsonObject
            {
                ["status"] = status,
                ["programme"] = new JsonObject { ["id"] = "WMP-" + name, ["description"] = new JsonObject { ["pl"] = name } }
            };
            var phone = f.Open("123456", "student1", "Studia");
            // The programmes are swapped in after the Studia screen is open, so the tap below must
            // read them fresh. They are given out of order on purpose, and "przeniesiony" is not a
            // key of the mapping.
            var restore = Swap(f.User("123456")["profile"].AsObject(), "student_programmes", new JsonArray(
                Programme("cancelled", "Fizyka"), Programme("przeniesiony", "Chemia"), Programme("graduated_diploma", "Pedagogika"),
                Programme("graduated_before_diploma", "Biologia"), Programme("active", "Matematyka")));
            try
            {
                var screen = phone.Tap("Dane studiów");
                var rows = new[]
                {
                    "(profil_aktualne_light.png) · Aktualne {niebieski} · Matematyka",
                    "(profil_aktualne_light.png) · Uzyskane absolutorium {niebieski} · Biologia",
                    "(profil_ukonczone_light.png) · Ukończone {niebieski} · Pedagogika",
                    "(profil_skreslony_light.png) · Skreślony {niebieski} · Fizyka",
                    "(profil_aktualne_light.png) · przeniesiony {niebieski} · Chemia"
                };
                // The rows are numbered from [2]. The unmapped status is shown last, under its raw
                // text and with the "aktualne" icon.
                for (var i = 0; i < rows.Length; i++)
                    Shows("[" + (i + 2) + "] " + rows[i], screen);
            }
            finally
            {
                restore();
            }
        }

        /// <summary>
        /// In the first case, rows with status X and the row without KWOTA are ignored. The
        /// payments (negative KWOTA, shown as positive) count -100 and -40 in "all" (140, since the
        /// Z_ROZLICZENIA_ID row is left out), but only -100 and -30 as unsettled (130). Only the
        /// unsettled due of 70 is listed, as -70,00 zł. The balance is 130 - 70 = 60,00 zł and is
        /// shown green, while a zero balance carries no colour tag.
        /// </summary>
        [Theory]
        [InlineData("[{'KWOTA':-100,'STATUS':'N'},{'KWOTA':-40,'STATUS':'N','ROZLICZONA_W_ID':9},{'KWOTA':-30,'STATUS':'N','Z_ROZLICZENIA_ID':9}," +
            "{'KWOTA':70,'STATUS':'N'},{'KWOTA':500,'STATUS':'X'},{'KWOTA':-80,'STATUS':'X'},{'KWOTA':60,'STATUS':'N','ROZLICZONA_W_ID':9},{'STATUS':'N'}]",
            "Saldo: 60,00 zł {zielony}|Wpłaty wszystkie · Liczba wpłat: 2 {niebieski} ·   140,00 zł|Wpłaty nierozliczone · Liczba wpłat: 2 {niebieski} ·   130,00 zł" +
            "|Należności do zapłacenia · Liczba należności: 1 {niebieski} ·   -70,00 zł")]
        [InlineData("[{'KWOTA':-70,'STATUS':'N'},{'KWOTA':70,'STATUS':'N'}]",
            "Saldo: 0,00 zł\n|Liczba wpłat: 1 {niebieski} ·   70,00 zł|Liczba należności: 1 {niebieski} ·   -70,00 zł")]
        public void PaymentGroupsAndBalance(string payments, string shown)
        {
            // The test data uses single quotes for readability, and they are turned into double
            // quotes so the text parses as JSON.
            var restore = Swap(f.User("654321"), "payments", JsonNode.Parse(payments.Replace('\'', '"')));
            try
            {
                var screen = f.Open("654321", "student2", "Studia", "Moje płatności").Text;
                foreach (var part in shown.Split('|'))
                    Shows(part, screen);
            }
            finally
            {
                restore();
            }
        }

        /// <summary>
        /// The third column lists the map element ids that must end up hidden, compared in order.
        /// WOY/15 and room 999 are not found and get their messages. DEW/BN and a room inside
        /// WOY/15 hide nothing and show "Budynek nie znaleziony.", a different message.
        /// </summary>
        [Theory]
        [InlineData("WOY/23", null, "bWOY_x5F_21 lWOY_x5F_21 bWOY_x5F_21a lWOY_x5F_21a", null)]
        [InlineData("WOY/15", null, "bWOY_x5F_21 lWOY_x5F_21 bWOY_x5F_23 lWOY_x5F_23 bWOY_x5F_21a lWOY_x5F_21a", "Budynek nie został znaleziony")]
        [InlineData("DEW/BN", null, "", "Budynek nie znaleziony.")]
        [InlineData("WOY/21", "222", "p223 p222a", null)]
        [InlineData("WOY/21", "999", "p113 p114", "Sala nie została znaleziona")]
        [InlineData("WOY/15", "1506", "", "Budynek nie znaleziony.")]
        public void MapsHideEverythingButTheAskedBuildingOrRoom(string building, string room, string hidden, string heading)
        {
            var phone = f.SignIn("123456", "student1");
            OnUi(() =>
            {
                // Without a room, the building page is made by reflection from its type name with
                // the arguments (building, null); with a room, MapPage is built directly.
                var page = room == null
                    ? (Page)Activator.CreateInstance(typeof(App).Assembly.GetType("miriLio.MapBuildingPage"), building, null)
                    : new MapPage(building, room, null);
                App.navPage.PushAsync(page);
            });
            // The page is pushed on the UI thread, and the screen text is read only after that
            // push.
            var screen = phone.Refresh();
            Assert.StartsWith("== Mapa ==", screen);
            Assert.Equal(hidden, string.Join(" ", Hidden(Html())));
            if (heading != null)
                Shows(heading, screen);
            else
                Assert.DoesNotContain("nie zosta", screen);
        }

        [Fact]
        public async Task LoggerCodeTellsWhetherTheLogServiceAnswered()
        {
            f.Boot();
            // The first argument points the app at the API server and the second at the log
            // service. Here only the log service is unreachable.
            PointAt(f.Url, ClosedUrl());
            await Logger.TraceError("Test: {0}", new Exception("x"), "x");
            // An unanswered log call gives the fixed number 9995 and the mark "!" after the code
            // passed in.
            Assert.Equal("EDB#9995-T1!", Logger.LastResp.GetCode("T1"));
            PointAt(f.Url, f.Url);
            await Logger.TraceError("Test: {0}", new Exception("x"), "x");
            // When the service answers, the number equals the count of error logs it has stored
            // and the mark is "@".
            Assert.Equal("EDB#" + f.Store.ErrorLogs.Count + "-T1@", Logger.LastResp.GetCode("T1"));
        }

        [Fact]
        public async Task ClientFailsOnWrongPasswordNoSessionAndNoServer()
        {
            var api = new USOSApiProxy.USOSApiProxy();
            // A wrong password returns false instead of throwing, leaves lastLogin null, and any
            // later call made without a session throws.
            Assert.False(await api.SignIn("123456", "zle"));
            Assert.Null(api.lastLogin);
            await Assert.ThrowsAnyAsync<Exception>(() => api.GetUserProfileInfo());
            Assert.True(await api.SignIn("123456", "student1"));
            Assert.Equal("Jan", (await api.GetUserProfileInfo()).first_name);
            PointAt(ClosedUrl(), f.Url);
            try
            {
                // With the API server unreachable, SignIn throws instead of returning false. The
                // finally block restores both addresses so the later tests in the collection can
                // reach the server.
                await Assert.ThrowsAnyAsync<Exception>(() => api.SignIn("123456", "student1"));
            }
            finally
            {
                PointAt(f.Url, f.Url);
            }
        }
    }
}
