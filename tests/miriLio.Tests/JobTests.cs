// One test for each job of the app: the app is booted on the phone stand-in against the
// server stand-in, touched by what its screen shows, and checked for what the job must show.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Gcm.Client;
using miriLio.Droid;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static miriLio.Tests.AppFixture;

namespace miriLio.Tests
{
    [Collection("app")]
    public class JobTests
    {
        /// <summary>
        /// Boot resets the stored settings and the server and log addresses on every call. The
        /// server's data is not reset, so tests that change it put it back in a finally block.
        /// </summary>
        readonly AppFixture f;

        /// <summary>
        /// xUnit hands each test class instance the single fixture built for the collection.
        /// </summary>
        public JobTests(AppFixture f)
        {
            this.f = f;
        }

        [Fact]
        public void StartShowsTheLoginPageInTheStoredTheme()
        {
            // IsAndroidDark is set to 1 before start. Boot clears AutoLogin, so the first screen
            // must be the login page.
            var screen = f.Boot(s => s.IsAndroidDark = 1).Text;
            Assert.StartsWith("== miriLio - Logowanie ==", screen);
            Shows("motyw: KaizenDark, ikona: ic_launcher_dark", screen);
            // MainActivity.isDark is a static flag that must follow the stored setting: true after
            // the boot with 1, false after the boot with -1.
            Assert.True(MainActivity.isDark);
            Assert.Equal("pl-PL", CultureInfo.DefaultThreadCurrentCulture.Name);

            // A second Boot resets every setting again, so only IsAndroidDark = -1 differs from
            // the defaults.
            screen = f.Boot(s => s.IsAndroidDark = -1).Text;
            Shows("motyw: ThemeHoloLight, ikona: ic_launcher_light", screen);
            Shows("[3] przycisk: Zaloguj", screen);
            Assert.False(MainActivity.isDark);
        }

        [Fact]
        public void LogInEndsInAMessageOrTheMainPage()
        {
            // The tests walk the failure paths of logging in in order: empty fields, wrong
            // password, no wifi, then an unreachable server, ending with success. Each alert is
            // answered with OK before the next attempt.
            var phone = f.Boot();
            // Boot stored an empty login and password, so the fields start empty and the tap gives
            // only the prompt.
            Shows("Podaj login i hasło.", phone.Tap("Zaloguj"));
            phone.Run("answer OK");
            phone.Type("Login", "123456");
            phone.Type("Hasło", "zle");
            Shows("ALERT: Błąd logowania — Nieprawidłowy login lub hasło.", phone.Tap("Zaloguj"));
            phone.Run("answer OK");
            phone.Type("Hasło", "student1");
            phone.Run("wifi off");
            Shows("ALERT: Brak połączenia", phone.Tap("Zaloguj"));
            phone.Run("answer OK");
            phone.Run("wifi on");
            AppFixture.PointAt(AppFixture.ClosedUrl(), f.Url);
            Shows("ALERT: Wystąpił problem podczas logowania. — Połączenie nie powiodło się z powodu błędu: EDB#", phone.Tap("Zaloguj"));
            phone.Run("answer OK");
            // The working address is put back before the successful attempt.
            AppFixture.PointAt(f.Url, f.Url);

            // The handler records whether MainPage was set, at any moment during the tap, to a
            // page holding a "Trwa logowanie" label. The screen after the tap shows only the main
            // page, so the wait page can only be seen this way. It is attached on the UI thread
            // through OnUi.
            bool waitPageSeen = false;
            AppFixture.OnUi(() => Application.Current.PropertyChanged += (s, e) =>
                waitPageSeen |= e.PropertyName == "MainPage" && AppFixture.Descendants(Application.Current.MainPage).OfType<Label>().Any(l => l.Text == "Trwa logowanie"));
            Assert.StartsWith("== miriLio ==", phone.Tap("Zaloguj"));
            Assert.True(waitPageSeen);
            // After the login, App.MyAccess and App.Profile must hold the data of sample user
            // 1001, whose login is 123456.
            Assert.Equal("1001", App.MyAccess.user_id);
            Assert.Equal("Kowalczyk", App.Profile.last_name);

            // With IsRemembered on and AutoLogin off, the login page stays shown with the stored
            // login filled in and the password masked.
            var remembered = f.Boot(s => { s.IsRemembered = true; s.Login = "654321"; s.Password = "student2"; }).Text;
            Shows("pole: Login = \"654321\"", remembered);
            Shows("pole: Hasło = \"********\"", remembered);
            // Turning on AutoLogin as well skips the login page and signs in as the stored user,
            // 1002, not as the user of the previous sign-in.
            var auto = f.Boot(s => { s.IsRemembered = true; s.AutoLogin = true; s.Login = "654321"; s.Password = "student2"; }).Text;
            Assert.StartsWith("== miriLio ==", auto);
            Assert.Equal("1002", App.MyAccess.user_id);
        }

        [Fact]
        public void MainPageMenuTilesAndToolbarNavigate()
        {
            // SignIn already asserts the main page. Its toolbar item must be the settings entry.
            var phone = f.SignIn("123456", "student1");
            Shows("[1] pasek: Ustawienia", phone.Text);
            var menu = phone.Run("menu");
            Shows("menu: otwarte", menu);
            foreach (var entry in new[] { "Aktualności", "Kalendarz", "Studia", "Plan zajęć", "Odwołane zajęcia", "Przydatne linki", "Wyloguj" })
                Shows("· " + entry, menu);
            // Choosing a menu entry opens its section and closes the menu. The section's toolbar
            // item leads back to the main page.
            var section = phone.Tap("Plan zajęć");
            Assert.StartsWith("== Plan Zajęć ==", section);
            Shows("[1] pasek: Strona Główna", section);
            Shows("menu: zamknięte", section);
            Shows("[1] pasek: Ustawienia", phone.Run("back"));

            // tiles and titles are parallel arrays: the text of a tile, and the title the page it
            // opens must show. For example, the tile "Odwołane zajęcia" opens the page titled
            // "Odwołane".
            var tiles = new[] { "Aktualności", "Kalendarz", "Studia", "Plan zajęć", "Odwołane zajęcia", "Przydatne linki" };
            var titles = new[] { "Aktualności", "Kalendarz", "Studia", "Plan Zajęć", "Odwołane", "Przydatne linki" };
            for (var i = 0; i < tiles.Length; i++)
            {
                // The " {tło" suffix picks the tile, whose dump line carries a background marker,
                // rather than another line with the same name.
                Assert.StartsWith("== " + titles[i] + " ==", phone.Tap("· " + tiles[i] + " {tło"));
                Assert.StartsWith("== miriLio ==", phone.Run("back"));
            }
            phone.Tap("created with care");
            // phone.Left lists what the app passed out to the phone; here it is an address opened
            // outside the app.
            Assert.Contains("opened: http://www.studio.example/", phone.Left);
        }

        [Fact]
        public void NewsAreShownAndTheirLinksOpenOutside()
        {
            var phone = f.Open("123456", "student1", "Aktualności");
            var screen = phone.Text;
            Shows("Nowy budynek biblioteki otwarty", screen);
            Shows("(obraz http://zalrobex.edu.pl/images/biblioteka.jpg)", screen);
            Shows("Od poniedziałku czytelnia w nowym budynku jest czynna codziennie.", screen);
            Shows("link: Pliki mediów: regulamin.pdf -> http://www.uni.example/pliki/regulamin.pdf", screen);
            // A "więcej" link opens its address outside the app, so the news page stays shown.
            Assert.StartsWith("== Aktualności ==", phone.Tap("więcej -> http://www.uni.example/aktualnosci/rekrutacja"));
            Assert.Contains("opened: http://www.uni.example/aktualnosci/rekrutacja", phone.Left);
        }

        [Fact]
        public void CalendarShowsTheWeekDayByDay()
        {
            // today is taken once, so the day headings built with AppFixture.Day use the same date
            // as the app's first screen.
            var today = DateTime.Today;
            var phone = f.Open("123456", "student1", "Kalendarz");
            var screen = phone.Text;
            Shows("— " + AppFixture.Day(today) + " —\n    [2] 12:00 · Dzień otwarty wydziału", screen);
            Shows("— " + AppFixture.Day(today.AddDays(3)) + " —\n    [5] Zapisy na egzaminy", screen);
            // Split yields one more part than there are matches, so a part count minus one gives
            // the matches: "a X b X c X d" splits into 4 parts, which means 3 matches. Here the
            // multi-day enrolment event must appear under three days.
            Assert.Equal(3, screen.Split("Zapisy na egzaminy").Length - 1);
            Shows("18:00 · Koncert chóru uczelni {czerwony}", screen);

            screen = phone.Tap("Następny tydz.");
            // Moving to the next week moves the date field seven days ahead, shown as yyyy-MM-dd.
            Shows("data: " + today.AddDays(7).ToString("yyyy-MM-dd"), screen);
            Assert.Equal(3, screen.Split("Juwenalia").Length - 1);
            Shows("data: " + today.ToString("yyyy-MM-dd"), phone.Tap("Poprzedni tydz."));
            // Find gives the date field, and the "date" command sets it directly to three weeks
            // ahead, where there are no events.
            Shows("Brak wydarzeń", phone.Run("date " + phone.Find("data:") + " " + today.AddDays(21).ToString("yyyy-MM-dd")));
            // The date goes back to today so that the next tap finds today's event.
            phone.Run("date " + phone.Find("data:") + " " + today.ToString("yyyy-MM-dd"));

            screen = phone.Tap("Dzień otwarty wydziału");
            Assert.StartsWith("== Dzień otwarty wydziału ==", screen);
            Shows("Termin · dziś 12:00 - 14:00", screen);
        }

        [Fact]
        public void StudiesMenuHasSixRowsForAStudentAndTwoOtherwise()
        {
            // The tile is found by its icon, because its label is "Studia" for a student and
            // "Profil" for the lecturer anowak below.
            var phone = f.Open("123456", "student1", "kafelek: (profil_dark.png) · Studia");
            var rows = new[] { "Dane osobowe", "Dane studiów", "Moje oceny", "Moje płatności", "Obiegówka", "Przydatne linki" };
            // Some titles differ from the row texts; for example, "Dane studiów" opens "Moje
            // studia".
            var titles = new[] { "Dane osobowe", "Moje studia", "Moje Oceny", "Moje płatnosci", "Obiegówka", "Przydatne linki" };
            for (var i = 0; i < rows.Length; i++)
            {
                Assert.StartsWith("== " + titles[i] + " ==", phone.Tap("· " + rows[i]));
                Assert.StartsWith("== Studia ==", phone.Run("back"));
            }

            var other = f.Open("anowak", "wykladowca1", "kafelek: (profil_dark.png) · Profil").Text;
            // A user who is not a student gets only two rows, numbered 2 and 3: personal data and
            // useful links.
            Shows("[2] (profil1_light.png) · Dane osobowe\n    [3] (profil_linki_light.png) · Przydatne linki", other);
            Assert.DoesNotContain("Moje oceny", other);
        }

        [Fact]
        public void PersonalDataShowsTheProfile()
        {
            var screen = f.Open("123456", "student1", "Studia", "Dane osobowe").Text;
            // Each row pairs a label with the value of sample user 123456.
            Shows("Numer albumu · 123456", screen);
            Shows("Imię i nazwisko · Jan Kowalczyk", screen);
            Shows("Adres e-mail · 123456@student.uni.example", screen);
            Shows("PESEL · 00000000001", screen);
            Shows("Telefon · +48 00 000-00-20  5 ", screen);
            Shows("Telefon komórkowy · Brak", screen);
        }

        [Fact]
        public void StudyDataListsProgrammesWithStatusAndLink()
        {
            var phone = f.Open("123456", "student1", "Studia", "Dane studiów");
            // Programmes are listed with their status: the current one first, then the finished
            // one.
            Shows("[2] (profil_aktualne_light.png) · Aktualne {niebieski} · Matematyka, studia stacjonarne I stopnia", phone.Text);
            Shows("[3] (profil_ukonczone_light.png) · Ukończone {niebieski} · Pedagogika, studia niestacjonarne I stopnia", phone.Text);
            phone.Tap("Pedagogika");
            // Tapping a programme opens its address outside the app, ending in the programme's
            // code.
            Assert.Contains("opened: http://ects.university.example/pl/programmes-all//x/WNP-PED", phone.Left);
        }

        [Fact]
        public void GradesByTermNewestFirst()
        {
            var phone = f.Open("123456", "student1", "Studia", "Moje oceny");
            // Terms are ordered newest first: the summer term of 2024/25 comes above the winter
            // term.
            Shows("[2] Semestr letni 2024/25 {niebieski}\n    [3] Semestr zimowy 2024/25\n", phone.Text);
            var grades = phone.Tap("Semestr zimowy");
            Assert.StartsWith("== Moje Oceny Semestr zimowy 2024/25 ==", grades);
            Shows("— Semestr zimowy 2024/25", grades);
            // Grades use the Polish decimal comma, as in 4,5.
            Shows("Analiza matematyczna I · Ćwiczenia {niebieski} · 4,5", grades);
            Shows("Analiza matematyczna I · Wykład {niebieski} · 4\n", grades);
            phone.Run("back");
            // The summer term has no grades, and its page says so.
            Shows("Brak ocen", phone.Tap("Semestr letni"));

            // Swap empties the grade terms of user 654321 in the live server data. The restore
            // action in finally puts back a deep clone, so later tests see the original data even
            // when an assertion fails.
            var restore = Swap(f.User("654321")["grades"].AsObject(), "terms", new JsonArray());
            try
            {
                // With no terms at all, the page shows only the prompt to choose a term.
                Shows("Wybierz semestr", f.Open("654321", "student2", "Studia", "Moje oceny").Text);
            }
            finally
            {
                restore();
            }
        }

        [Fact]
        public void PaymentsGroupsBalanceAndClipboard()
        {
            var phone = f.Open("123456", "student1", "Studia", "Moje płatności");
            var screen = phone.Text;
            // The sample figures agree: unsettled payments of 170,00 plus dues of -300,50 give the
            // balance of -130,50. Negative amounts are red, positive ones green.
            Shows("Saldo: -130,50 zł {czerwony}", screen);
            Shows("Wpłaty wszystkie · Liczba wpłat: 2 {niebieski} ·   620,00 zł {zielony}", screen);
            Shows("Wpłaty nierozliczone · Liczba wpłat: 2 {niebieski} ·   170,00 zł {zielony}", screen);
            Shows("Należności do zapłacenia · Liczba należności: 1 {niebieski} ·   -300,50 zł {czerwony}", screen);
            screen = phone.Tap("Należności do zapłacenia");
            Shows("Łącznie: -300,50 zł {czerwony}", screen);
            // A long description is cut to a prefix followed by " ..." in the list.
            Shows("Opłata za zajęcia nieobjęte planem studiów w se ... {niebieski} ·   -300,50 zł {czerwony}", screen);
            // Tapping an entry offers a choice headed by the full description. Answering "Skopiuj
            // opis" puts that description on the clipboard, which shows up in phone.Left.
            Shows("WYBÓR: Opłata za zajęcia nieobjęte planem studiów w semestrze letnim", phone.Tap("Należność z"));
            phone.Run("answer Skopiuj opis");
            Assert.Contains("clipboard: Opłata za zajęcia nieobjęte planem studiów w semestrze letnim", phone.Left);
            phone.Run("back");
            Shows("Wpłata z dnia", phone.Tap("Wpłaty wszystkie"));
            Shows("120,00 zł {zielony}", phone.Text);
            phone.Run("back");
            phone.Tap("Saldo:");
            // Copying the balance returns to the payments page and puts the bare number, with no
            // currency, on the clipboard.
            Shows("Wpłaty wszystkie · Liczba wpłat: 2", phone.Run("answer Skopiuj saldo"));
            Assert.Contains("clipboard: -130,50", phone.Left);
            phone.Tap("Wpłaty wszystkie");
            Assert.StartsWith("== Moje płatnosci ==", phone.Run("back"));

            // User 654321 has a balance but no payments, so opening a payment group raises an
            // alert instead of a list.
            var empty = f.Open("654321", "student2", "Studia", "Moje płatności");
            Shows("Saldo: -200,00 zł {czerwony}", empty.Text);
            Shows("ALERT: Brak wpisów", empty.Tap("Wpłaty wszystkie"));
            empty.Run("answer OK");
        }

        [Fact]
        public void ChecklistUnitsOpenContactsAndKeepNotes()
        {
            var phone = f.Open("123456", "student1", "Studia", "Obiegówka");
            Shows("Aktualne · Matematyka, studia stacjonarne I stopnia", phone.Text);
            Shows("Ukończone · Pedagogika, studia niestacjonarne I stopnia", phone.Text);
            var units = phone.Tap("Matematyka");
            foreach (var unit in new[] { "Biblioteka Główna ZALROBEX", "Biuro Karier", "Dział Pomocy Materialnej", "Jednostka odpowiedzialna za płatności", "Dziekanat", "Biblioteka wydziałowa" })
                Shows("] " + unit, units);
            var dean = phone.Tap("Dziekanat");
            Shows("Adres · Klonowa 8", dean);
            Shows("Budynek · Kampus Klonowa Bud. 21", dean);
            Shows("Pokój · WOY/21/113", dean);
            phone.Tap("Telefon ·");
            phone.Tap("Adres e-mail ·");
            phone.Tap("Strona WWW ·");
            // TakeLast(3) checks the three outward actions in tap order: a tel: call, a mailto:
            // message and the web page.
            Assert.Equal(new[] { "opened: tel:+48000000009", "opened: mailto:matematyka@uni.example", "opened: http://www.wmp.uni.example" }, phone.Left.TakeLast(3));
            // The building and room rows both open the map page.
            Assert.StartsWith("== Mapa ==", phone.Tap("Budynek ·"));
            phone.Run("back");
            Assert.StartsWith("== Mapa ==", phone.Tap("Pokój ·"));
            phone.Run("back");

            // The note field has an empty label, which is why it reads "pole:  =" below. Saving
            // the note with the switch turned to "Tak" marks the unit green with a check icon.
            phone.Type("pole:", "Indeks oddany");
            phone.Tap("przełącznik: Nie");
            Shows("Dziekanat {zielony} · (check_light.png)", phone.Tap("Zapisz"));

            // A new Boot and fresh navigation to the same unit show that the note and the switch
            // outlive the page and the restart.
            var again = f.Open("123456", "student1", "Studia", "Obiegówka", "Matematyka", "Dziekanat").Text;
            Shows("pole:  = \"Indeks oddany\"", again);
            Shows("przełącznik: Tak", again);
        }

        [Fact]
        public void TimetableShowsTheWeekAndClassDetails()
        {
            var today = DateTime.Today;
            var phone = f.Open("123456", "student1", "Plan zajęć");
            var screen = phone.Text;
            // Today's classes appear in time order under the day heading.
            Shows("— " + AppFixture.Day(today) + " —\n    [2] 08:15 · Analiza matematyczna I - Wykład\n    [3] 10:00 · Analiza matematyczna I - Ćwiczenia", screen);
            // The cancelled class is shown red, both its hour and its name.
            Shows("— " + AppFixture.Day(today.AddDays(2)) + " —\n    [4] 12:00 {czerwony} · Algebra liniowa - Wykład {czerwony}", screen);
            Shows("09:00 · Logika - Konwersatorium", screen);
            screen = phone.Tap("Następny tydz.");
            Shows("— " + AppFixture.Day(today.AddDays(7)) + " —\n    [2] 08:15 · Analiza matematyczna I - Wykład", screen);
            // The Logika class exists only in the current week.
            Assert.DoesNotContain("Logika", screen);
            Shows("Brak zajęć", phone.Tap("Następny tydz."));
            // The date field is set back to today so the class detail below is today's.
            phone.Run("date " + phone.Find("data:") + " " + today.ToString("yyyy-MM-dd"));

            var detail = phone.Tap("Ćwiczenia");
            // The detail page is titled with the class term; the expected title ends in two
            // spaces.
            Assert.StartsWith("== dziś 10:00 - 11:30  ==", detail);
            Shows("Data zajęć · dziś 10:00 - 11:30", detail);
            Shows("Przedmiot · Analiza matematyczna I", detail);
            Shows("Typ zajęć · Ćwiczenia", detail);
            Shows("Prowadzący · Bartosz Wiśniewski", detail);
            Shows("Budynek · Kampus Klonowa Bud. 21", detail);
            Shows("Pokój · WOY/21/222", detail);

            phone.Run("back");
            PointAt(ClosedUrl(), f.Url);
            // With the API address closed, loading the next week fails, and the screen must show a
            // code containing "TTP9".
            Shows("TTP9", phone.Tap("Następny tydz."));
            PointAt(f.Url, f.Url);
            // The working address is back and Odśwież reloads. The lecture checked here appears in
            // both this week and the next, so the check holds for either.
            Shows("08:15 · Analiza matematyczna I - Wykład", phone.Tap("Odśwież"));
        }

        [Fact]
        public void LecturerCancelsAndRestoresAClass()
        {
            // A student sees no buttons on a class detail, while the lecturer bwisniewski sees a
            // restore button on a cancelled class.
            Assert.DoesNotContain("przycisk:", f.Open("123456", "student1", "Plan zajęć", "08:15").Text);
            Shows("przycisk: Przywróć zajęcia", f.Open("bwisniewski", "wykladowca2", "Odwołane zajęcia", "Algebra liniowa").Text);

            // The test reads the first class node of the server data directly, to confirm the
            // server really changed. finally sets is_cancelled back to false whatever happens.
            var stored = f.Store.Data["classes"][0].AsObject();
            try
            {
                var phone = f.Open("anowak", "wykladowca1", "Plan zajęć", "08:15");
                // Cancelling asks for confirmation. "Tak" sends the request, and OK returns to the
                // timetable with the class now red.
                Shows("Czy na pewno chcesz odwołać zajęcia?", phone.Tap("Odwołaj zajęcia"));
                Shows("ALERT: Operacja zakończona — Zajęcia zostały odwołane", phone.Run("answer Tak"));
                Shows("08:15 {czerwony} · Analiza matematyczna I - Wykład {czerwony}", phone.Run("answer OK"));
                Assert.True((bool)stored["is_cancelled"]);

                phone.Tap("Strona Główna");
                // The cancelled list now holds the class, and its detail offers the restore
                // button.
                Shows("Analiza matematyczna I - Wykład", phone.Tap("Odwołane zajęcia"));
                phone.Tap("Analiza matematyczna I");
                Shows("Czy na pewno chcesz przywrócić zajęcia?", phone.Tap("Przywróć zajęcia"));
                Shows("Zajęcia zostały przywrócone", phone.Run("answer Tak"));
                var list = phone.Run("answer OK");
                Assert.StartsWith("== Odwołane ==", list);
                Assert.DoesNotContain("Analiza", list);
                // Restoring must clear the flag on the server too, and the list must no longer
                // show the class.
                Assert.False((bool)stored["is_cancelled"]);
            }
            finally
            {
                stored["is_cancelled"] = false;
            }
        }

        [Fact]
        public void CancelledClassesOfTheWeek()
        {
            // before is taken before the page opens. Opening it is expected to store a fetch time
            // in LastCCDate that is no earlier than before.
            var before = DateTime.Now;
            var phone = f.Open("123456", "student1", "Odwołane zajęcia");
            Shows("— " + AppFixture.Day(DateTime.Today.AddDays(2)) + " —\n    [2] 12:00 · Algebra liniowa - Wykład", phone.Text);
            Assert.True(App.Database.Settings.LastCCDate >= before);

            // The third class node is the algebra lecture. Swapping its flag to false makes a
            // refresh show an empty list; restore runs before the next refresh brings it back.
            var algebra = f.Store.Data["classes"][2].AsObject();
            var restore = AppFixture.Swap(algebra, "is_cancelled", false);
            try
            {
                Shows("Brak odwołanych zajęć", phone.Tap("Odśwież"));
            }
            finally
            {
                restore();
            }
            PointAt(ClosedUrl(), f.Url);
            // A failed refresh shows a code containing "CCP9".
            Shows("CCP9", phone.Tap("Odśwież"));
            PointAt(f.Url, f.Url);
            phone.Tap("Odśwież");
            var detail = phone.Tap("Algebra liniowa");
            Shows("Uwaga {czerwony} · Zajęcia zostały odwołane", detail);
            Shows("Przedmiot · Algebra liniowa", detail);
        }

        [Fact]
        public void UsefulLinksOpenTheirUrl()
        {
            var phone = f.Open("123456", "student1", "kafelek: (profil_linki_dark.png)");
            Shows("Strona uczelni · http://www.uni.example", phone.Text);
            Shows("Biuro Karier · http://www.bk.uni.example", phone.Text);
            phone.Tap("Biblioteka ·");
            Assert.Contains("opened: http://www.biblioteka.uni.example", phone.Left);
        }

        [Fact]
        public void MapsShowOnlyTheBuildingOrRoom()
        {
            var phone = f.Open("123456", "student1", "Plan zajęć", "10:00", "Budynek ·");
            // The map shows only the base layer plus the building's layers and hides the other
            // four.
            Shows("rysunek: widać base, bWOY_x5F_21, lWOY_x5F_21 (ukrytych: 4)", phone.Text);
            phone.Run("back");
            Shows("rysunek: widać base, p222 (ukrytych: 2)", phone.Tap("Pokój ·"));
            phone.Run("back");
            // Two backs go from the map to the class detail and then to the timetable.
            phone.Run("back");

            phone.Tap("Logika");
            // The Logika class's building is not on the map, so both the building and the room
            // rows show the same message.
            Shows("Budynek nie znaleziony.", phone.Tap("Budynek ·"));
            phone.Run("back");
            Shows("Budynek nie znaleziony.", phone.Tap("Pokój ·"));
        }

        [Fact]
        public void SettingsAreStoredAndKeptAfterARestart()
        {
            var phone = f.Open("123456", "student1", "pasek: Ustawienia");
            Shows("Temat kolorystyczny {niebieski} · Jasny", phone.Text);
            // Turning on "remember me" stores the login and password used to sign in.
            Shows("Zmieniono status na: włączone", phone.Tap("Zapamiętaj mnie"));
            phone.Run("answer OK");
            Assert.Equal(("123456", "student1"), (App.Database.Settings.Login, App.Database.Settings.Password));
            Shows("Automatyczne logowanie zostało włączone", phone.Tap("Automatyczne Logowanie"));
            phone.Run("answer OK");
            phone.Tap("powiadomienia push");
            phone.Run("answer Tak");
            phone.Run("answer OK");
            // Enabling push asks for confirmation and then confirms. The setting is stored as
            // true.
            Assert.True(App.Database.Settings.RegisterPushup);

            phone.Tap("Temat kolorystyczny");
            phone.Run("answer Niebieski");
            // Picking a theme asks for a restart. "Tak" finishes and starts MainActivity again,
            // and with remember me and auto login on it lands on the main page.
            var restarted = phone.Run("answer Tak");
            Assert.Contains("started: MainActivity", phone.Left);
            Assert.Contains("finished: MainActivity", phone.Left);
            Assert.StartsWith("== miriLio ==", restarted);
            Shows("obraz: logo_gold.png", restarted);
            Shows("tło: gradientTest", restarted);
            Shows("· Aktualności {niebieski} {tło biały}", restarted);

            var settings = phone.Tap("pasek: Ustawienia");
            Shows("Temat kolorystyczny {niebieski} · Niebieski", settings);
            Shows("Zapamiętaj mnie {niebieski} · Włączone", settings);
            Shows("Włącz powiadomienia push {niebieski} · Włączone", settings);
            Shows("Automatyczne Logowanie {niebieski} · Włączone", settings);
            phone.Tap("Zapamiętaj mnie");
            phone.Run("answer OK");
            // Turning "remember me" off clears the stored login.
            Assert.Equal("", App.Database.Settings.Login);
            phone.Tap("powiadomienia push");
            AppFixture.PointAt(AppFixture.ClosedUrl(), f.Url);
            var logs = f.Store.ErrorLogs.Count;
            // The addresses are switched between the tap and the answer, so the request to disable
            // push goes to the closed port. The failure is expected to add exactly one entry to
            // the server's error logs while the setting still ends up off.
            phone.Run("answer Tak");
            Shows("Włącz powiadomienia push {niebieski} · Wyłączone", phone.Run("answer OK"));
            AppFixture.PointAt(f.Url, f.Url);
            Assert.Equal(logs + 1, f.Store.ErrorLogs.Count);
            Assert.False(App.Database.Settings.RegisterPushup);

            phone.Tap("Temat kolorystyczny");
            phone.Run("answer Ciemny");
            var dark = phone.Run("answer Tak");
            // After the stored login was cleared, the restart for the dark theme is expected to
            // land on the login page.
            Assert.StartsWith("== miriLio - Logowanie ==", dark);
            Shows("motyw: KaizenDark", dark);
            Shows("tło: czarny", dark);
        }

        [Fact]
        public void LogOutReturnsToTheLoginPage()
        {
            // Boot stores credentials for 654321, but SignIn types 123456 over the filled fields.
            // Signing in must replace the stored pair with the one used.
            var phone = f.SignIn("123456", "student1", s => { s.IsRemembered = true; s.Login = "654321"; s.Password = "student2"; });
            Assert.Equal(("123456", "student1"), (App.Database.Settings.Login, App.Database.Settings.Password));
            phone.Tap("pasek: Ustawienia");
            // Boot left AutoLogin off, so this tap turns it on.
            phone.Tap("Automatyczne Logowanie");
            phone.Run("answer OK");
            phone.Run("menu");
            Assert.StartsWith("== miriLio - Logowanie ==", phone.Tap("Wyloguj"));
            phone.Type("Hasło", "zle");
            phone.Tap("Zaloguj");
            phone.Run("answer OK");
            // A failed login after logging out must not overwrite the stored password.
            Assert.Equal("student1", App.Database.Settings.Password);

            phone = f.Boot(s => { s.IsRemembered = true; s.AutoLogin = true; s.Login = "123456"; s.Password = "student1"; });
            phone.Tap("pasek: Ustawienia");
            // Logging out from the settings toolbar clears the remember flag, auto login and the
            // stored password.
            var login = phone.Tap("Wyloguj");
            Assert.StartsWith("== miriLio - Logowanie ==", login);
            Assert.False(App.Database.Settings.IsRemembered);
            Assert.False(App.Database.Settings.AutoLogin);
            Assert.Equal("", App.Database.Settings.Password);
        }

        [Fact]
        public void PushMessagesPostANotification()
        {
            // With push enabled and credentials filled in, the login registers the phone with GCM.
            // The server must map that registration id to user 1001.
            var phone = f.Boot(s => { s.IsRemembered = true; s.Login = "123456"; s.Password = "student1"; s.RegisterPushup = true; });
            phone.Tap("Zaloguj");
            var id = AppFixture.OnUi(() => GcmClient.GetRegistrationId(MainActivity.Instance));
            Assert.Equal("1001", f.Store.GcmRegistrations[id]);

            var before = DateTime.Now;
            // "push title|body" must post notification 1229 with that title and body and update
            // LastCCDate.
            phone.Run("push Zmiana w planie|Odwołano wykład");
            Assert.Contains("notification 1229: Zmiana w planie | Odwołano wykład", phone.Left);
            Assert.True(App.Database.Settings.LastCCDate >= before);
            // An empty push with nothing changed since LastCCDate must post nothing, so exactly
            // one notification is still listed.
            phone.Run("push");
            Assert.Single(phone.Left, l => l.StartsWith("notification"));
            // Moving the algebra class's updated_at one minute past now makes it newer than
            // LastCCDate. The next empty push must then post the generic notification about
            // timetable changes.
            var restore = AppFixture.Swap(f.Store.Data["classes"][2].AsObject(), "updated_at", DateTime.Now.AddMinutes(1).ToString("s"));
            try
            {
                phone.Run("push");
            }
            finally
            {
                restore();
            }
            Assert.Contains("notification 1229: Zmiany w planie zajęć | Nastąpiły zmiany w planie zajęć", phone.Left);

            phone = f.Boot();
            // After a Boot without sign-in, a push posts no notification.
            phone.Run("push Nic|Nic");
            Assert.DoesNotContain(phone.Left, l => l.StartsWith("notification"));
        }

        [Fact]
        public void ErrorShowsTheLogCodeAndRetryLoads()
        {
            var phone = f.SignIn("123456", "student1");
            AppFixture.PointAt(AppFixture.ClosedUrl(), f.Url);
            var error = phone.Tap("kafelek: (profil_linki_dark.png)");
            // The expected code is built from the error-log count read after the failing tap. For
            // example, with 4 logs stored, the screen must show "EDB#4-ULP9@".
            var code = "EDB#" + f.Store.ErrorLogs.Count + "-ULP9@";
            Shows("Pobieranie danych nie powiodło się z powodu błędu: " + code + " (Brak połączenie z serwerem)", error);
            // The last log entry names the page in msg and its LoadData in method.
            Shows("Usefull Links Page", f.Store.ErrorLogs.Last()["msg"]);
            Shows("miriLio.UsefullLinksPage+<LoadData>", f.Store.ErrorLogs.Last()["method"]);
            AppFixture.PointAt(f.Url, f.Url);
            // The page's refresh button retries the load once the address works again.
            Shows("Strona uczelni", phone.Tap("przycisk: Odśwież"));
        }

        [Fact]
        public void RegisteredRenderersDrawRowsAndSwitches()
        {
            var phone = f.Open("123456", "student1", "Studia", "Moje płatności");
            // On the UI thread, the test takes the first ListView of the shown page and its first
            // templated cell. It returns the list's renderer type and the native cell view's
            // background resource.
            var drawn = AppFixture.OnUi(() =>
            {
                var list = AppFixture.Descendants(Host.ShownPages().Last()).OfType<ListView>().First();
                var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[0];
                return (Host.RendererOf(list).GetType(), Host.CellView(cell).BackgroundResource);
            });
            Assert.Equal((typeof(AndroidListViewRenderer), miriLio.Droid.Resource.Drawable.gradientTableViewRowShadowLeftDark), drawn);

            phone.Run("back");
            phone.Tap("Obiegówka");
            phone.Tap("Matematyka");
            var table = AppFixture.OnUi(() => Host.RendererOf(AppFixture.Descendants(Host.ShownPages().Last()).OfType<TableView>().First()).GetType());
            Assert.Equal(typeof(AndroidTableViewRenderer), table);
            // The test gathers every ExportRenderer attribute in the app assembly. The second
            // constructor argument is the renderer type, and each one must be a view renderer or a
            // cell renderer.
            var exported = typeof(App).Assembly.GetCustomAttributesData().Where(a => a.AttributeType == typeof(ExportRendererAttribute)).Select(a => (Type)a.ConstructorArguments[1].Value);
            Assert.All(exported, t => Assert.True(typeof(IVisualElementRenderer).IsAssignableFrom(t) || typeof(CellRenderer).IsAssignableFrom(t), t.Name));
            phone.Tap("Biuro Karier");
            Shows("przełącznik: Nie", phone.Text);
            // The unit's switch starts at "Nie", and a tap turns it to "Tak".
            Shows("przełącznik: Tak", phone.Tap("przełącznik: Nie"));
        }
    }
}
