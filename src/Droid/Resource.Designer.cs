#pragma warning disable 1591

namespace miriLio.Droid {
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::Gcm.Client.Resource.String.library_name = global::miriLio.Droid.Resource.String.library_name;
			global::Xamarin.Forms.Platform.Resource.String.ApplicationName = global::miriLio.Droid.Resource.String.ApplicationName;
			global::Xamarin.Forms.Platform.Resource.String.Hello = global::miriLio.Droid.Resource.String.Hello;
		}
		
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int ab_background_textured_dark = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ab_bottom_solid_dark = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ab_solid_dark = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int ab_stacked_solid_dark = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int ab_texture_tile_dark = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int ab_transparent_dark = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int aktualnosci_dark = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int aktualnosci_light = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int btn_cab_done_dark = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int btn_cab_done_default_dark = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int btn_cab_done_focused_dark = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int btn_cab_done_pressed_dark = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int cab_background_bottom_dark = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int cab_background_top_dark = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int check = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int check2x = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int check_dark = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int check_light = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int Gradient = 2130837522;
			
			// aapt resource value: 0x7f020063
			public const int gradientTableViewRowShadow = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int gradientTableViewRowShadowDark = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int gradientTableViewRowShadowLeftDark = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int gradientTest = 2130837606;
			
			// aapt resource value: 0x7f020013
			public const int home_dark = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int home_light = 2130837524;
			
			// aapt resource value: 0x7f020067
			public const int ic_account_box = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int ic_account_box_white = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int ic_calendar_day = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int ic_calendar_day_white = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int ic_cancelled_class = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int ic_cancelled_class_light = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int ic_event = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int ic_event_white = 2130837614;
			
			// aapt resource value: 0x7f020015
			public const int ic_launcher = 2130837525;
			
			// aapt resource value: 0x7f02006f
			public const int ic_launcher_dark = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int ic_launcher_light = 2130837616;
			
			// aapt resource value: 0x7f020016
			public const int Icon = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int icon_dark = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int icon_light = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int ikona_news_dark = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int ikona_news_light = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int list_focused_dark = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int list_pressed_dark = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int logo = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int logo_dark = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int logo_gold = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int logo_light = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int menu_dark = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int menu_dropdown_panel_dark = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int menu_light = 2130837539;
			
			// aapt resource value: 0x7f020071
			public const int news = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int news_white = 2130837618;
			
			// aapt resource value: 0x7f020024
			public const int nrindeksu_dark = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int nrindeksu_light = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int odwolane_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int odwolane_light = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int planzajec_dark = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int planzajec_light = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int profil1_dark = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int profil1_light = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int profil2_dark = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int profil2_light = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int profil3_dark = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int profil3_light = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int profil4_dark = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int profil4_light = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int profil_aktualne = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int profil_aktualne_dark = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int profil_aktualne_light = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int profil_dark = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int profil_light = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int profil_linki_dark = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int profil_linki_light = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int profil_obiegowka_dark = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int profil_obiegowka_light = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int profil_oceny_dark = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int profil_oceny_light = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int profil_platnosci_dark = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int profil_platnosci_light = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int profil_skreslony_dark = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int profil_skreslony_light = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int profil_temat_dark = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int profil_temat_light = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int profil_ukonczone_dark = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int profil_ukonczone_light = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int progress_bg_dark = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int progress_horizontal_dark = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int progress_primary_dark = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int progress_secondary_dark = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int przedmioty_dark = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int przedmioty_light = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int pushup_dark = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int pushup_light = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int remember_dark = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int remember_light = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int selectable_background_dark = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int settings_dark = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int settings_light = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int spinner_ab_default_dark = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int spinner_ab_disabled_dark = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int spinner_ab_focused_dark = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int spinner_ab_pressed_dark = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int spinner_background_ab_dark = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int tab_indicator_ab_dark = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int tab_selected_dark = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int tab_selected_focused_dark = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int tab_selected_pressed_dark = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int tab_unselected_dark = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int tab_unselected_focused_dark = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int tab_unselected_pressed_dark = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int TableSectionBackground = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int ViewCellBackground = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int ViewCellBackgroundDark = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int wyloguj_dark = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int wyloguj_light = 2130837602;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f040000
			public const int listView1 = 2131099648;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int layout1 = 2130903040;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f050001
			public const int ApplicationName = 2131034113;
			
			// aapt resource value: 0x7f050000
			public const int Hello = 2131034112;
			
			// aapt resource value: 0x7f050002
			public const int library_name = 2131034114;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f060001
			public const int ActionBar_Solid_Dark = 2130968577;
			
			// aapt resource value: 0x7f060002
			public const int ActionBar_Transparent_Dark = 2130968578;
			
			// aapt resource value: 0x7f060005
			public const int ActionBarTabStyle_Dark = 2130968581;
			
			// aapt resource value: 0x7f060008
			public const int ActionButton_CloseMode_Dark = 2130968584;
			
			// aapt resource value: 0x7f060004
			public const int DropDownListView_Dark = 2130968580;
			
			// aapt resource value: 0x7f060006
			public const int DropDownNav_Dark = 2130968582;
			
			// aapt resource value: 0x7f06000a
			public const int KaizenDark = 2130968586;
			
			// aapt resource value: 0x7f060003
			public const int PopupMenu_Dark = 2130968579;
			
			// aapt resource value: 0x7f060007
			public const int ProgressBar_Dark = 2130968583;
			
			// aapt resource value: 0x7f060000
			public const int Theme_Dark = 2130968576;
			
			// aapt resource value: 0x7f060009
			public const int Theme_Dark_Widget = 2130968585;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
