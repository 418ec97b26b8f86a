/*
 * Builds a checklist page of the offices a student must visit, fitted to one study programme. The
 * constructor stores the programme and derives two flags, then RefreshChecklist asks
 * GetChecklistItems for the items and shows each one as a tappable cell in a TableView.
 * GetChecklistItems adds four fixed entries, then a faculty secretariat and an optional faculty
 * library, both picked from the first dash-separated segment of the programme id. It then copies
 * ID, Notes and Done from records that App.Database stores under the same programme id, matching
 * them by Name. Saving an item on its detail page calls RefreshChecklist again, which rebuilds all
 * of the page content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace miriLio
{
	class CheckListPage : ContentPage
	{
		USOSApiProxy.UserProfileInfo userData;
		USOSApiProxy.student_programmes sp;
		/// <summary>
		/// Set from spNiestacjonarne in the constructor and stays false when no programme is
		/// passed.
		/// </summary>
		bool niestacjonarne;
		/// <summary>
		/// Set from spDoktoranckie in the constructor and stays false when no programme is passed.
		/// </summary>
		bool doktoranci;

		/// <summary>
		/// True only when the Polish mode-of-studies text equals "niestacjonarne" exactly. A null
		/// anywhere along the property chain gives false instead of throwing.
		/// </summary>
		static bool spNiestacjonarne(USOSApiProxy.student_programmes sp)
		{
			return sp.programme != null &&
			sp.programme.mode_of_studies != null &&
			sp.programme.mode_of_studies.pl == "niestacjonarne";
		}

		/// <summary>
		/// Counts a programme as doctoral when its Polish level-of-studies text contains "doktor",
		/// "3" or "III". Contains is an ordinal, case-sensitive substring test, and a null at any
		/// step gives false.
		/// </summary>
		static bool spDoktoranckie(USOSApiProxy.student_programmes sp)
		{
			return sp.programme != null &&
			sp.programme.level_of_studies != null &&
			sp.programme.level_of_studies.pl != null &&
			(sp.programme.level_of_studies.pl.Contains("doktor") ||
				sp.programme.level_of_studies.pl.Contains("3") ||
				sp.programme.level_of_studies.pl.Contains("III"));
		}

		public CheckListPage(USOSApiProxy.UserProfileInfo userData, USOSApiProxy.student_programmes sp)
		{
			// Reads a static flag on LoginPage once, at construction.
			if (LoginPage.isDark)
			{
				this.BackgroundColor = Color.Black;
			}
			this.Title = "Obiegówka";
			this.userData = userData;
			this.sp = sp;

			// Both flags are computed only for a non-null programme.
			if (sp != null)
			{
				niestacjonarne = spNiestacjonarne(sp);
				doktoranci = spDoktoranckie(sp);
			}
			NavigationPage.SetHasNavigationBar(this, true);

			// Builds the first content. The same method runs again after each item save.
			RefreshChecklist();
		}

		/// <summary>
		/// Throws away and rebuilds the whole content each time, so every refresh reloads saved
		/// state through GetChecklistItems.
		/// </summary>
		void RefreshChecklist()
		{
			var stackSuper = new StackLayout();
			if (Device.OS == TargetPlatform.WinPhone)
			{
				stackSuper.Children.Add(new Label { Text = Title, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), });
			}


			var stackMain = new TableView { HasUnevenRows = true };
			var theSection = new TableSection("Wybierz jednostkę");

			stackMain.Root = new TableRoot { theSection };

			foreach (var item in GetChecklistItems(sp))
			{
				var cell = new TodoItemCell { BindingContext = item };
				cell.Tapped += async (s, e) =>
				{
					var todoPage = new TodoItemPage();
					todoPage.BindingContext = item;
					// After a save the list is rebuilt, which reads ID, Notes and Done from
					// App.Database again for every item.
					todoPage.ItemSaved += (s1, e1) =>
					{
						RefreshChecklist();
					};
					await Navigation.PushAsync(todoPage);
				};
				theSection.Add(cell);
			}

			stackSuper.VerticalOptions = LayoutOptions.FillAndExpand;
			this.Content = stackMain;
		}

		/// <summary>
		/// The order of the Add calls is the display order: four fixed entries, then the
		/// secretariat, then the faculty library when one exists.
		/// </summary>
		public static List<TodoItem> GetChecklistItems(USOSApiProxy.student_programmes sp)
		{
			var items = new List<TodoItem>();

			items.Add(new TodoItem()
			{
				Name = "Biblioteka Główna ZALROBEX",
				Address = "Lipowa 12",
				Bulding = "Kampus Lipowa Nowy Gmach",
				BuldingId = "DEW/BN",
				Room = "309",
				phone = "(00) 000 00 01",
				mail = "wypozyczalnia@uni.example",
				www = "www.biblioteka.uni.example",
			});

			items.Add(new TodoItem()
			{
				Name = "Biuro Karier",
				Address = "Klonowa 8",
				Bulding = "Kampus Klonowa Bud. 21",
				BuldingId = "WOY/21",
				Room = "222",
				phone = "(00) 000 00 02, 000 00 03",
				mail = "biurokarier@uni.example",
				www = "www.bk.uni.example",
			});

			// This is the only fixed entry whose room depends on the programme, through
			// GetSocialHelpRoom.
			items.Add(new TodoItem()
			{
				Name = "Dział Pomocy Materialnej",
				Address = "Klonowa 8",
				Bulding = "Kampus Klonowa Bud. 23",
				BuldingId = "WOY/23",
				Room = GetSocialHelpRoom(sp),
				phone = "(00) 000 00 04, 000 00 05",
				mail = "pomoc.materialna@uni.example",
				www = "www.dpm.uni.example",
			});

			items.Add(new TodoItem()
			{
				Name = "Jednostka odpowiedzialna za płatności",
				Address = "Lipowa 12",
				Bulding = "Kampus Lipowa Stary Gmach",
				BuldingId = "DEW/BS",
				Room = "060",
				phone = "(00) 000 00 06",
				mail = "platnosci1@uni.example; platnosci2@uni.example",
			});

			// Always added. When the faculty prefix matches no case, the item has only its Name
			// set.
			items.Add(GetSecretaryRoom(sp));

			// Null means the faculty has no separate library entry, so nothing is added.
			var library = GetLibraryRoom(sp);
			if (library != null)
				items.Add(library);

			// Saved records are looked up only for this programme's id, so each programme keeps
			// its own checklist state.
			var saved = App.Database.GetItems(sp.programme.id);
			foreach (var item in items)
			{
				item.ProgrammeId = sp.programme.id;
				// Name is the join key. With duplicate names, FirstOrDefault takes the first saved
				// row, and renaming an entry here leaves its saved notes and Done state unmatched.
				var current = saved.FirstOrDefault(c => c.Name == item.Name);
				if (current != null)
				{
					// Copying ID links this freshly built object to its stored row.
					item.ID = current.ID;
					item.Notes = current.Notes;
					item.Done = current.Done;
				}
			}

			return items;
		}

		/// <summary>
		/// Splits the programme id on '-'. The first segment picks the faculty and, for some
		/// faculties, the second segment picks a subunit. For example, an id starting "WS-HS" goes
		/// to the WNHIS/WS case and the HS subunit, which gives room 224. An unmatched first
		/// segment returns an item with only Name set.
		/// </summary>
		static TodoItem GetSecretaryRoom(USOSApiProxy.student_programmes sp)
		{
			var programmeId = sp.programme.id;

			var spl = programmeId.Split('-');
			var item = new TodoItem()
			{
				Name = "Dziekanat",
			};
			switch (spl[0])
			{
				case "WBNS":
				case "WB":
					{
						item.Address = "Klonowa 8";
						item.Bulding = "Kampus Klonowa Bud. 23";
						item.BuldingId = "WOY/23";
						item.Room = "409";
						item.phone = "(00) 000 00 07";
						item.mail = "wbns@uni.example";
						item.www = "www.wbns.uni.example";
					}
					break;
				case "WFCH":
				case "WF":
					{
						item.phone = "(00) 000 00 08";
						item.mail = "wfch@uni.example";
						item.www = "www.wfch.uni.example";
						// Full-time WF/WFCH programmes get room 301 whatever the subunit.
						// Part-time ones need a second segment, and without one Address and Room
						// stay unset.
						if (!spNiestacjonarne(sp))
						{
							item.Address = "Klonowa 8";
							item.Bulding = "Kampus Klonowa Bud. 23";
							item.BuldingId = "WOY/23";
							item.Room = "301";
						}
						else
						{
							if (spl.Length > 1)
							{
								var subunit = spl[1];
								switch (subunit)
								{
									case "ZOB":
									case "OB":
										item.Address = "Klonowa 8";
					                    item.Bulding = "Kampus Klonowa Bud. 23";
					                    item.BuldingId = "WOY/23";
					                    item.Room = "301";
										break;
									case "ZPS":
									case "PS":
										item.Address = "Klonowa 8";
					                    item.Bulding = "Kampus Klonowa Bud. 14";
					                    item.BuldingId = "WOY/14";
										item.Room = "1407";
										break;
									// Part-time WF/WFCH programmes with any other subunit get room
									// 307.
									default:
										item.Address = "Klonowa 8";
					                    item.Bulding = "Kampus Klonowa Bud. 23";
					                    item.BuldingId = "WOY/23";
										item.Room = "307";
										break;
								}
							}
						}
					}
					break;
				case "WMP":
				case "WM":
					{
						item.Address = "Klonowa 8";
	                    item.Bulding = "Kampus Klonowa Bud. 21";
	                    item.BuldingId = "WOY/21";
                        item.Room = "113";
						item.phone = "(00) 000-00-09";
						item.mail = "matematyka@uni.example";
						item.www = "www.wmp.uni.example";
					}
					break;
				case "WNH":
				case "WH":
					{
						item.Address = "Lipowa 12";
	                    item.Bulding = "Kampus Lipowa Nowy Gmach";
	                    item.BuldingId = "DEW/BN";
                        item.Room = "314";
						item.mail = "polonistyka@uni.example";
						item.phone = "(00) 000 00 10";
						item.www = "www.wnh.uni.example";
					}
					break;
				case "WNHIS":
				case "WS":
					{
						item.Address = "Klonowa 8";
	                    item.Bulding = "Kampus Klonowa Bud. 23";
	                    item.BuldingId = "WOY/23";

						item.phone = "(00) 000 00 11";
						item.www = "www.wnhis.uni.example";
						item.mail = "wnhis@uni.example";
						// Address and building are set for every WS/WNHIS programme, but Room only
						// for the listed subunits. "MZ", any unlisted subunit, and an id with no
						// second segment all leave Room empty.
						if (spl.Length > 1)
						{
							var subunit = spl[1];
							switch (subunit)
							{
								case "ARZ":
								case "AR":
									item.Room = "223";
									break;

								case "HSZ":
								case "HS":
									item.Room = "224";
									break;

								case "NHZ":
								case "NH":
									item.Room = "225";
									break;

								case "POZ":
								case "PO":
									item.Room = "226";
									break;

								case "EK":
								case "EKN":
								case "SOZ":
								case "SO":
									item.Room = "228";
									break;

								case "MZ":
									break;
							}
						}
					}
					break;
				case "WNP":
					{
						item.Address = "Klonowa 8";
	                    item.Bulding = "Kampus Klonowa Bud. 15";
	                    item.BuldingId = "WOY/15";
						// Part-time programmes get 1507 and all others get 1506.
						item.Room = spNiestacjonarne(sp) ? "1507" : "1506";
						item.phone = "(00) 000 00 12";
						item.mail = "pedagogika@uni.example";
						item.www = "www.pedagogika.uni.example";
					}
					break;
				case "WPK":
					{
						item.Address = "Lipowa 12";
					    item.Bulding = "Kampus Lipowa Stary Gmach";
					    item.BuldingId = "DEW/BS";
						item.Room = "047";
						item.phone = "(00) 000 00 13";
						item.mail = "prawokan@uni.example";
						item.www = "www.wpk.uni.example";
					}
					break;
				case "WPRO":
				case "WP":
					{
						item.Address = "Klonowa 8";
	                    item.Bulding = "Kampus Klonowa Bud. 17";
	                    item.BuldingId = "WOY/17";
						item.www = "www.wpia.uni.example";
						item.phone = "(00) 000 00 14";
						item.mail = "dziekanat.wpia@uni.example";

						if (spl.Length > 1)
						{
							var subunit = spl[1];
							switch (subunit)
							{
								case "ADZ":
								case "AD":
									// For the AD and WP subunits, full-time programmes get the B
									// room and part-time ones the A room.
									item.Room = !spNiestacjonarne(sp) ? "1717B" : "1717A";
									break;
								case "WP":
								case "WPZ":
									item.Room = !spNiestacjonarne(sp) ? "1718B" : "1718A";
									break;
								case "SM":
								case "SMZ":
									item.Room = !spNiestacjonarne(sp) ? "1705A" : "1705A";
									break;
							}
						}
					}
					break;
				case "WSR":
					{
						item.Address = "Brzozowo, ul. Polna 3";
					    item.Bulding = "Brzozowo, ul. Polna 3";
					    item.BuldingId = "LOM";
						item.Room = "2";
						item.phone = "(00) 000-00-15";
						item.mail = "wsr@uni.example";
						item.www = "www.wsr.uni.example";
					}
					break;
				case "WT":
					{
						item.Address = "Lipowa 12";
	                    item.Bulding = "Kampus Lipowa Stary Gmach";
	                    item.BuldingId = "DEW/BS";
						item.Room = spNiestacjonarne(sp) ? "055" : "061";
						item.phone = "(00) 000 00 16";
						item.www = "www.teologia.uni.example";
						item.mail = "wtdz@uni.example";
					}
					break;
			}
			return item;
		}

		/// <summary>
		/// The doctoral check runs before the faculty switch, so every doctoral programme gets 003.
		/// Otherwise the first id segment decides, and unknown prefixes get 002.
		/// </summary>
		static string GetSocialHelpRoom(USOSApiProxy.student_programmes sp)
		{
			var programmeId = sp.programme.id;
			var spl = programmeId.Split('-');
			if (spDoktoranckie(sp))
			{
				return "003";
			}

			switch (spl[0])
			{
				case "WBNS":
				case "WB":
					return "003";
				case "WFCH":
				case "WF":
					return "003";
				case "WMP":
				case "WM":
					return "003";
				case "WNH":
				case "WH":
					return "003";
				case "WNHIS":
				case "WS":
					return "002";
				case "WNP":
					return "003";
				case "WPK":
					return "002";
				case "WPRO":
				case "WP":
					return "003";
				case "WSR":
					return "002";
				case "WT":
					return "003";
				case "SP":
					return "003";
				default:
					return "002";
			}
		}

		/// <summary>
		/// Returns null for faculties without a faculty library entry, including any unknown
		/// prefix. WF/WFCH has an entry only for the OB/ZOB subunit, and then only Address is
		/// filled in.
		/// </summary>
		static TodoItem GetLibraryRoom(USOSApiProxy.student_programmes sp)
		{
			var programmeId = sp.programme.id;
			var spl = programmeId.Split('-');
			var item = new TodoItem()
			{
				Name = "Biblioteka wydziałowa",
			};

			switch (spl[0])
			{
				case "WBNS":
				case "WB":
					return null;
				case "WFCH":
				case "WF":
					{
						if (spl.Length <= 1)
							return null;
						var subunit = spl[1];
						switch (subunit)
						{
							case "ZOB":
							case "OB":
								item.Address = "Jesionowa 20";
								break;
							default:
								return null;
						}
					}
					break;
				case "WMP":
				case "WM":
					item.Address = "Klonowa 8";
					item.Bulding = "Kampus Klonowa Bud. 21";
					item.BuldingId = "WOY/21";
					item.Room = "113";
					break;
				case "WNH":
				case "WH":
					item.Address = "Lipowa 12";
					item.Bulding = "Kampus Lipowa Nowy Gmach";
					item.BuldingId = "DEW/BN";
					item.Room = "303";
					break;
				case "WNHIS":
				case "WS":
					item.Address = "Klonowa 8";
					item.Bulding = "Kampus Klonowa Bud. 23";
					item.BuldingId = "WOY/23";
					item.Room = "110";
					break;
				case "WNP":
					item.Address = "Klonowa 8";
					item.Bulding = "Kampus Klonowa Bud. 15";
					item.BuldingId = "WOY/15";
					item.Room = "1507";
					break;
				case "WPK":
					return null;
				case "WPRO":
				case "WP":
					item.Address = "Klonowa 8";
					item.Bulding = "Kampus Klonowa Bud. 17";
					item.BuldingId = "WOY/17";
					item.Room = "1707";
					break;
				case "WSR":
					item.Address = "Brzozowo, ul. Polna 3";
					item.Bulding = "Brzozowo, ul. Polna 3";
					item.BuldingId = "LOM";
					item.Room = "118";
					break;
				case "WT":
					return null;
				case "SP":
					return null;
				default:
					return null;
			}
			return item;
		}

		public class TodoItemCell : ZALROBEXImageViewCell
		{
			public TodoItemCell()
			{
				text.SetBinding(Label.TextProperty, new Binding("Name"));
				text.SetBinding(Label.TextColorProperty, new Binding("Done", converter: new miriLio.Helpers.DoneColorBooleanConverter()));

				imgRight.Source = App.GetImage("check");
				imgRight.SetBinding(VisualElement.IsVisibleProperty, "Done");
			}
		}
	}
}
