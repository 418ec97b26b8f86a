/*
 * Shows the signed-in user's profile: the constructor puts up a loading label and spinner, then
 * LoadData fetches the profile from the API and PrepareProfileView replaces that placeholder with
 * a form-style table. The table holds personal data, phone lists, theme and auto-login toggles
 * that write straight to the stored settings, a logout action, the study programmes ordered by a
 * status weight, and cells that push the grades, payments, check-list and links pages. The fetched
 * profile is kept in a field because the check-list page is built from it later. A failure while
 * fetching or building is logged and shown as an error with a code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using miriLio;

namespace miriLio
{
    class UserProfilePage : AsyncContentPage
    {
        USOSApiProxy.UserProfileInfo userData;

        /// <summary>
        /// Placeholder shown until PrepareProfileView replaces Content.
        /// </summary>
        public UserProfilePage()
        {
            Title = "Profil";
            
            var progress = new Label() { Text = "Pobieram dane", HorizontalOptions = LayoutOptions.CenterAndExpand };
            var progressRing = new ActivityIndicator() { IsRunning = true, HorizontalOptions = LayoutOptions.CenterAndExpand };          

            Content = new StackLayout() { Children = { progress, progressRing }, VerticalOptions = LayoutOptions.CenterAndExpand };
        }

        /// <summary>
        /// Maps a programme status to a display label and a sort weight, where lower weights sort
        /// first: active (1), absolutorium (2), finished (3), cancelled (4). Two graduated statuses
        /// share the same label and weight 3. Callers treat any unmapped status as weight 9, so it
        /// sorts after all of these. A new dictionary is built on every call.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, int>> GetProgrammeStatusMapping()
        {
            Dictionary<string, KeyValuePair<string, int>> dic = new Dictionary<string, KeyValuePair<string, int>>();
            dic["active"] = new KeyValuePair<string, int>("Aktualne", 1);
            dic["cancelled"] = new KeyValuePair<string, int>("Skreślony", 4);
            dic["graduated_end_of_study"] = new KeyValuePair<string, int>("Ukończone", 3);
            dic["graduated_before_diploma"] = new KeyValuePair<string, int>("Uzyskane absolutorium", 2);
            dic["graduated_diploma"] = new KeyValuePair<string, int>("Ukończone", 3);
            return dic;
        }

        protected override async Task LoadData()
        {
            try
            {
                userData = await App.api.GetUserProfileInfo();
                // This call is inside the try, so an exception while building the view is logged
                // and reported the same way as a fetch failure.
                PrepareProfileView(userData);
            }
            catch(Exception e)
            {
                await Helpers.Logger.TraceError("User Profile Page: {0}", e, e.Message);
                ShowError("Wystąpił problem podczas pobierania danych.", $"Pobieranie danych z USOS nie powiodło się z powodu błędu: {Helpers.Logger.LastResp.GetCode("UPP9")} (Brak połączenia z USOS API)");
            }
        }

        private void PrepareProfileView(USOSApiProxy.UserProfileInfo userData)
        {
            // A null list and an empty list both show "Brak"; otherwise the numbers are joined
            // with commas, so two numbers a and b display as "a, b".
            int numOfNumbers = userData.phone_numbers == null ? 0 : userData.phone_numbers.Count;
            string phones; 
            if(numOfNumbers == 0)
            {
                phones = "Brak";
            }
            else
            {
                phones = string.Join(", ", userData.phone_numbers);
            }

            var phoneCell = new ImageCell() { Text = "Telefon", Detail = phones, ImageSource = App.GetImage("profil4") };
            var profile_theme = new ImageCell() { Text = "Temat kolorystyczny", Detail = App.Database.Settings.IsAndroidDark == 1 ? "Ciemny" : "Jasny", ImageSource = App.GetImage("profil_temat") };
            profile_theme.Tapped += async (sender, e) => {
                // The stored theme value is 1 for dark and -1 for light. Cancelling the sheet, or
                // picking the theme that is already stored, returns without saving anything.
                var resp = await App.navPage.CurrentPage.DisplayActionSheet("Wybierz temat", "Anuluj", null, "Jasny", "Ciemny");

                int val = 0;
                switch (resp)
                {
                    case "Jasny": val = -1; break;
                    case "Ciemny": val = 1; break;
                    default: return;
                }
                if(App.Database.Settings.IsAndroidDark == val)
                {
                    return;
                }
                // The detail text and the saved setting change before the restart prompt, so
                // answering "Nie" still keeps the saved choice.
                profile_theme.Detail = resp;
                App.Database.Settings.IsAndroidDark = val;
                App.Database.SaveSettings();
                var res = await App.navPage.CurrentPage.DisplayAlert("Zrestartuj aplikację", "Aby zmienić temat należy ponownie uruchomić aplikację. Czy chcesz to zrobić teraz?", "Tak", "Nie");
                if(res)
                {
                    Droid.MainActivity.Instance.Restart();
                }

            };
            var autologin = new ImageCell() { Text = "Automatyczne Logowanie", Detail = App.Database.Settings.AutoLogin ? "Włączone" : "Wyłączone", ImageSource = App.GetImage("settings") };
            autologin.Tapped += async (sender, e) => {
                // Each tap flips the stored flag, updates the cell text from the new value and
                // saves it before the confirmation alert, whose message reuses the lowercased
                // detail text.
                App.Database.Settings.AutoLogin = !App.Database.Settings.AutoLogin;
                autologin.Detail = App.Database.Settings.AutoLogin ? "Włączone" : "Wyłączone";
                App.Database.SaveSettings();
                await App.navPage.CurrentPage.DisplayAlert("Automatyczne logowanie", $"Automatyczne logowanie zostało {autologin.Detail.ToLower()}", "OK");
            };
            var logout = new ImageCell() { Text = "Wyloguj", TextColor = Color.Green, ImageSource = App.GetImage("wyloguj") };
            logout.Tapped += logout_Tapped;

            // Mobile numbers follow the same empty-or-joined rule as the phone list above.
            int numOfNumbers2 = userData.mobile_numbers == null ? 0 : userData.mobile_numbers.Count;
            string phones2;
            if (numOfNumbers2 == 0)
            {
                phones2 = "Brak";
            }
            else
            {
                phones2 = string.Join(", ", userData.mobile_numbers);
            }

            var mobilePhoneCell = new ImageCell() { Text = "Telefon komórkowy", Detail = phones2, ImageSource = App.GetImage("profil4") };

            var contentViewTable = new TableView() { Intent = TableIntent.Form, Root = new TableRoot()
            {
                new TableSection("Dane osobowe")
                {
                    new ImageCell() { Detail = userData.first_name + " " + userData.last_name, Text = "Imię i nazwisko", ImageSource = App.GetImage("profil1") },
                    new ImageCell() { Detail = userData.email, Text = "Adres e-mail", ImageSource = App.GetImage("profil2") },
                    new ImageCell() { Detail = userData.pesel, Text = "PESEL", ImageSource = App.GetImage("profil3") },
                    phoneCell,
                    mobilePhoneCell,
                    profile_theme,
                    autologin,
                    logout
                }
            } };

            var programmesStatusTranslate = GetProgrammeStatusMapping();
            // The study section is added only when at least one programme exists; a null list
            // counts as zero.
            int numOfProg = userData.student_programmes == null ? 0 : userData.student_programmes.Count;
            if(numOfProg > 0)
            {
                var programmesContent = new TableSection("Dane studiów");
                // Programmes are ordered by mapped weight, with unmapped statuses getting 9, so
                // weights 4, 1, 9 display as 1, 4, 9. OrderBy is stable, so programmes with equal
                // weights keep their input order.
                foreach (var prog in userData.student_programmes.OrderBy(c=> programmesStatusTranslate.ContainsKey(c.status) ? programmesStatusTranslate[c.status].Value : 9)) {
                    int statusWeight = programmesStatusTranslate.ContainsKey(prog.status) ? programmesStatusTranslate[prog.status].Value : 9;
                    // The label falls back to the raw status string when the status is unmapped.
                    // The icon is the cancelled one for weight 4, the finished one for 3 and the
                    // active one for every other weight, including 2 and the unmapped 9. The dark
                    // or light variant of each file is chosen by LoginPage.isDark.
                    programmesContent.Add(new ImageCell()
                    {
                        Text = programmesStatusTranslate.ContainsKey(prog.status)
                            ? programmesStatusTranslate[prog.status].Key
                            : prog.status,
                        Detail = prog.programme.description.pl,
                        ImageSource = LoginPage.isDark ? (statusWeight == 4 ? "profil_skreslony_dark.png" : (statusWeight == 3 ? "profil_ukonczone_dark.png" : "profil_aktualne_dark.png")) : (statusWeight == 4 ? "profil_skreslony_light.png" : (statusWeight == 3 ? "profil_ukonczone_light.png" : "profil_aktualne_light.png"))
                    });
                }
                contentViewTable.Root.Add(programmesContent);
            }

            var gradesCell = new ImageCell() { Text = "Oceny", ImageSource = App.GetImage("profil_oceny") };
            var paymentsCell = new ImageCell() { Text = "Moje Płatności", ImageSource = App.GetImage("profil_platnosci") };
            var checkListCell = new ImageCell() { Text = "Obiegówka", ImageSource = App.GetImage("profil_obiegowka") };
            var usefullLinksCell = new ImageCell() { Text = "Przydatne linki", ImageSource = App.GetImage("profil_linki") };

            contentViewTable.Root.Add(new TableSection("Inne") {
                gradesCell, paymentsCell, checkListCell, usefullLinksCell});

            // Each of these handlers pushes a new page instance onto the shared navigation page on
            // every tap, without awaiting the push.
            gradesCell.Tapped += grades_Tapped;
            paymentsCell.Tapped += payments_Tapped;
            checkListCell.Tapped += checkList_Tapped;
            usefullLinksCell.Tapped += usefullLinks_Tapped;

            Content = contentViewTable;
        }

        private void grades_Tapped(object sender, EventArgs e)
        {
            App.navPage.PushAsync(new TermsPage());
        }

        private void logout_Tapped(object sender, EventArgs e)
        {
            // Remembered credentials are cleared and saved only when the remember flag is set; the
            // app-wide logout runs in every case.
            if (App.Database.Settings.IsRemembered)
            {
                App.Database.Settings.IsRemembered = false;
                App.Database.Settings.Login = "";
                App.Database.Settings.Password = "";
                App.Database.SaveSettings();
            }
            App.app.Logout();
        }

        private void usefullLinks_Tapped(object sender, EventArgs e)
        {
            App.navPage.PushAsync(new UsefullLinksPage());
        }


        private void checkList_Tapped(object sender, EventArgs e)
        {
            // Passes the profile fetched in LoadData. This cell exists only after that fetch has
            // succeeded, so userData is already set when it is tapped.
            App.navPage.PushAsync(new CheckListChooserPage(userData));
        }

        private void payments_Tapped(object sender, EventArgs e)
        {
            App.navPage.PushAsync(new PaymentPageMain());
        }

    }
}
