/*
 * Shows the signed-in user's study programmes as a tappable list, each row opening that
 * programme's checklist. LoadData reuses the profile given to the constructor or fetches it from
 * the USOS API, then PrepareView builds a TableView. Rows are sorted and labelled through the
 * status mapping from UserProfilePage. If fetching or building fails, the error is logged and an
 * error message is shown.
 */
namespace miriLio
{
	using System.Linq;
	using System.Threading.Tasks;

	using USOSApiProxy;

	using Xamarin.Forms;

	using miriLio.Helpers;

	/// <summary>
	/// ChecklistChooserPage: Class For Checklist with programmes chooser.
	/// </summary>
	public class CheckListChooserPage : AsyncContentPage
	{
		private UserProfileInfo userData;

		/// <summary>
		/// Initializes a new instance of the CheckListChooserPage class.
		/// </summary>
		/// <param name="userData">If they are already downloaded.</param>
		public CheckListChooserPage(UserProfileInfo userData = null)
		{
            this.userData = userData;
            this.Title = "Obiegówka";
        }

		/// <summary>
		/// Load Data with USOS.
		/// </summary>
		/// <returns>A task to be awaited.</returns>
		protected override async Task LoadData()
		{
			// A profile passed in by the caller skips the network call entirely.
			if (this.userData != null)
			{
                this.PrepareView();

                return;
			}

			try
			{
				this.userData = await App.api.GetUserProfileInfo();

				this.PrepareView();
			}
			catch (System.Exception ex)
			{
				await Logger.TraceError("User Profile Page: {0}", ex, ex.Message);
				ShowError("Wystąpił problem podczas pobierania danych.", 
					string.Format("Pobieranie danych z USOS nie powiodło się z powodu błędu: {0} (Brak połączenia z USOS API)", Logger.LastResp.GetCode("UPP9")));
			}
		}

		/// <summary>
		/// Prepare view with downloaded data.
		/// </summary>
		private void PrepareView()
		{
			// A null programme list counts as zero, so no section is added.
			var programmesCount = this.userData.student_programmes == null ? 0 : this.userData.student_programmes.Count;
			var programmesStatusTranslate = UserProfilePage.GetProgrammeStatusMapping();

			var tableView = new TableView()
			{
				Intent = TableIntent.Settings,
				HasUnevenRows = true,
				Root = new TableRoot()
			};

			if (programmesCount > 0)
			{
				var programmesSection = new TableSection("Obiegówka dot. studiów");

				foreach (var info in this.userData.student_programmes.OrderBy(c =>
				{
					if (!programmesStatusTranslate.ContainsKey(c.status))
					{
						// A status missing from the mapping sorts by weight 9.
						return 9;
					}

					return programmesStatusTranslate[c.status].Value;
				}))
				{
					int statusWeight;
					// Weight 4 and weight 3 each pick their own icon, and any other weight gets
					// the default icon. The right-hand check mark appears only when every
					// checklist item is Done, which also holds for an empty checklist.
					statusWeight = programmesStatusTranslate.ContainsKey(info.status) ? programmesStatusTranslate[info.status].Value : 9;

					ZALROBEXImageViewCell viewCell = new ZALROBEXImageViewCell()
					{
						Text = programmesStatusTranslate.ContainsKey (info.status) ? programmesStatusTranslate [info.status].Key : info.status,
						Detail = info.programme.description.pl,
						ImageSource = statusWeight == 4 ? App.GetImage("profil_skreslony") : statusWeight == 3 ? App.GetImage("profil_ukonczone") : App.GetImage("profil_aktualne"),
						ImageRightSource = CheckListPage.GetChecklistItems(info).All(c => c.Done) ? App.GetImage("checked") : "",
					};

					// Each foreach iteration has its own info variable, so every handler opens its
					// own programme.
					viewCell.Tapped += async (s, e) =>
					{
						await App.navPage.PushAsync(new CheckListPage(this.userData, info));
					};

					programmesSection.Add(viewCell);
				}

				tableView.Root.Add(programmesSection);

			}

			// Content is replaced even when there are no programmes, which leaves an empty table.
			this.Content = tableView;
		}
	}
}
