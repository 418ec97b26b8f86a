/*
 * Shows the user's study programmes as a table of tappable cells. The constructor fills Content
 * with a loading label and spinner. LoadData fetches the profile through App.api and passes it to
 * PrepareProfileView, which replaces Content with the programmes ordered by the status weights
 * from GetProgrammeStatusMapping. If the fetch or the table build throws, the error is logged and
 * ShowError is called with a code from Logger.LastResp.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using miriLio.Helpers;

using USOSApiProxy;

namespace miriLio
{
    public class StudiesPage : AsyncContentPage
    {
        #region Constructors
        /// <summary>
        /// Starts with a centred loading label and spinner, and this Content stays until
        /// PrepareProfileView swaps in the table.
        /// </summary>
        public StudiesPage()
        {
            Title = "Moje studia";

            var loading_label = new Label { Text = "Pobieram dane", HorizontalOptions = LayoutOptions.CenterAndExpand };
            var loading_indicator = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    loading_label,
                    loading_indicator
                }
            };
        }

        /// <summary>
        /// Maps a programme status to a pair whose Key is the label shown in the cell and whose
        /// Value is a sort weight: 1 active, 2 before diploma, 3 for both graduated statuses, 4
        /// cancelled. A new dictionary is built on every call, so a caller can change it without
        /// affecting others.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, int>> GetProgrammeStatusMapping()
        {
            var d = new Dictionary<string, KeyValuePair<string, int>>();
            d["active"] = new KeyValuePair<string, int>("Aktualne", 1);
            d["cancelled"] = new KeyValuePair<string, int>("Skreślony", 4);
            d["graduated_end_of_study"] = new KeyValuePair<string, int>("Ukończone", 3);
            d["graduated_before_diploma"] = new KeyValuePair<string, int>("Uzyskane absolutorium", 2);
            d["graduated_diploma"] = new KeyValuePair<string, int>("Ukończone", 3);
            return d;
        }
        #endregion

        #region Events
        /// <summary>
        /// The profile is stored in userData before the view is built. PrepareProfileView runs
        /// inside the same try, so an exception while building the table is reported the same way
        /// as a failed fetch. The success path returns early and skips the error handling.
        /// </summary>
        protected override async Task LoadData()
        {
            Exception exception = null;
            try
            {
                this.userData = await App.api.GetUserProfileInfo();
                PrepareProfileView(this.userData);
                return;
            }
            catch (Exception e)
            {
                exception = e;
            }

            if (exception != null)
            {
                await Logger.TraceError("User Profile Page: {0}", exception, exception.Message);
                ShowError("Wystąpił problem podczas pobierania danych.", 
                    string.Format(
                            "Pobieranie danych z USOS nie powiodło się z powodu błędu: {0} (Brak połączenia z USOS API)",
                            Logger.LastResp.GetCode("UPP9")
                    )
                );
            }
        }
        #endregion

        #region helper functions
        UserProfileInfo userData;
        private void PrepareProfileView(UserProfileInfo userData)
        {
            var view = new TableView()
            {
                Intent = TableIntent.Data,
                Root = new TableRoot()
            };
            var programmesStatusTranslate = GetProgrammeStatusMapping();
            // A null programme list counts as zero, so the page then shows a table with no
            // sections instead of throwing.
            var programmes_count = userData.student_programmes == null ? 0 : userData.student_programmes.Count;
            if (programmes_count > 0)
            {
                var section = new TableSection("Dane studiów");
                // Statuses missing from the mapping get weight 9 and sort after all known ones.
                // OrderBy is stable, so programmes with equal weight keep their API order.
                // Example: cancelled, unknown, active come out as active (1), cancelled (4),
                // unknown (9).
                foreach (var info in userData.student_programmes.OrderBy(c => programmesStatusTranslate.ContainsKey(c.status) ? programmesStatusTranslate[c.status].Value : 9))
                {
                    var statusWeight = programmesStatusTranslate.ContainsKey(info.status) ? programmesStatusTranslate[info.status].Value : 9;

                    // Weight 4 picks the cancelled icon and 3 the finished icon, while weights 1,
                    // 2 and the fallback 9 all use the active icon. An unmapped status is shown as
                    // its raw value.
                    var fac = new ZALROBEXImageViewCell
                    {
                        Text = programmesStatusTranslate.ContainsKey(info.status) ? programmesStatusTranslate[info.status].Key : info.status,
                        Detail = info.programme.description.pl,
                        TextColor = App.ZALROBEXAccentColor,
                        ImageSource = statusWeight == 4 ? App.GetImage("profil_skreslony") : statusWeight == 3 ? App.GetImage("profil_ukonczone") : App.GetImage("profil_aktualne"),
                        IsClickable = true
                    };
                    // Each foreach iteration has its own info variable, so every cell opens the
                    // page for its own programme id.
                    fac.Tapped += async(s, e) => await App.OpenLink("http://ects.university.example/pl/programmes-all//x/" + info.programme.id);

                    section.Add(fac);
                }
                view.Root.Add(section);
            }
            view.HasUnevenRows = true;
            this.Content = view;
        }
        #endregion
    }
}
