/*
 * Loads a user's grades from the API proxy, either for one term and course or for all terms, and
 * shows them in a ListView grouped by term. LoadData fetches the data and turns the unit-level and
 * course-level grades of each term into flat GradeInfo rows, newest term first by order_key. When
 * a term was given, it keeps only that term's rows, then groups the rows by term name into
 * Grouping collections bound as the list's groups. If the fetch fails it logs the error and shows
 * a message; if no rows remain it shows a single label instead of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using miriLio.Helpers;
using System.Collections.ObjectModel;

namespace miriLio
{
internal class ClassesGradesPage : AsyncContentPage
{
	/// <summary>
	/// When the parameterless constructor is used, info stays null and LoadData requests all grades
	/// instead of one term's.
	/// </summary>
	USOSApiProxy.UserTermsInfo info;
	USOSApiProxy.UserCourseInfo course;

	public ClassesGradesPage()
	{
		Title = "Moje Oceny";
	}

	public ClassesGradesPage(USOSApiProxy.UserTermsInfo info, USOSApiProxy.UserCourseInfo course)
	{
		Title = "Moje Oceny " + info.name_pl;
		this.info = info;
		this.course = course;
	}

	public class GradeInfo
	{
		public string course_name { get; set; }
		public string grade { get; set; }
		public string term { get; set; }
		public string classtype { get; set; }

	}
	/// <summary>
	/// One ListView group: Key is the group header value and the items are the group's rows, which
	/// the grouped ListView reads.
	/// </summary>
	public class Grouping<K, T> : ObservableCollection<T>
	{
		public K Key { get; private set; }

		public Grouping(K key, IEnumerable<T> items)
		{
			Key = key;
			foreach (var item in items)
				this.Items.Add(item);
		}
	}

	protected override async Task LoadData()
	{
		USOSApiProxy.UserCourseInfo grades;
		try
		{
			// course is passed to the API only together with info; without info it is not used.
			if (this.info != null) { grades = await App.api.GetUsersGradesByTerm(info, course); }
			else { grades = await App.api.GetUsersGrades(); }
		}
		catch (Exception e)
		{
			await Logger.TraceError("Cannot load News Data: {0}", e, e.Message);

			ShowError(
				"Wystąpił problem podczas pobierania danych.",
				string.Format("Połączenie nie powiodło się z powodu błędu: {0} (Brak połączenia ze stroną ZALROBEX)", Logger.LastResp.GetCode("CGP9")));
			return;
		}

		var lv = new ListView
		{
			ItemTemplate = new DataTemplate(typeof(GradeCell)),
			GroupHeaderTemplate = new DataTemplate(typeof(GradeHeaderCell)),
			IsGroupingEnabled = true,
			HasUnevenRows = true
		};
		// These paths are GradeInfo property names, so renaming those properties breaks the cell
		// bindings.
		lv.ItemTemplate.SetBinding(ZALROBEXImageViewCell.TextProperty, "course_name");
		lv.ItemTemplate.SetBinding(ZALROBEXImageViewCell.DetailProperty, "classtype");
		lv.ItemTemplate.SetBinding(ZALROBEXImageViewCell.TextRightProperty, "grade");

		List<GradeInfo> gradesList = new List<GradeInfo>();
		foreach (var term in grades.terms.OrderByDescending(t => t.order_key))
		{
			if ((grades.course_editions.ContainsKey(term.id)))
			{
				var course_editions = grades.course_editions[term.id];
				foreach (var grade in course_editions)
				{
					// unitid is the first course unit id that has no key in course_unit_grades, or
					// null when course_unit_grades is null or every id has one. For example, ids
					// [A, B] with grades keyed only by A give B. It feeds the class type of the
					// course-level grades below.
					var unitid = (grade.course_unit_grades != null) ?
						(grade.course_units_ids ?? new List<string>()).ToArray()
						.FirstOrDefault(id => !grade.course_unit_grades.Any(s => s.Key == id))
						: null;
					if (grade.course_unit_grades != null)
						foreach (var g in grade.course_unit_grades)
						{
							// Each non-null grade in a unit's inner map becomes one row, and the
							// unit's key supplies its class type.
							foreach (var e in g.Value)
							{
								if (e.Value != null)
								{
									gradesList.Add(new GradeInfo
									{
										course_name = GetCourseName(grades, grade, e),
										classtype = GetClassType(grades, grade, g.Key, e),
										grade = e.Value.value_symbol,
										term = term.name["pl"]
									});
								}
							}
						}

					if (grade.course_grades != null)
						foreach (var grd in grade.course_grades)
						{
							if (grd.Value != null)
							{
								gradesList.Add(new GradeInfo
								{
									course_name = GetCourseName(grades, grade, grd),
									classtype = GetClassType(grades, grade, unitid, grd),
									grade = grd.Value.value_symbol,
									term = term.name["pl"]
								});
							}
						}
				}
			}
		}
		// Matches each row's Polish term name, taken from term.name["pl"], against info.name_pl.
		if (info != null) { gradesList = gradesList.Where(c => c.term == info.name_pl).ToList(); }

		// GroupBy keeps first-appearance order, so groups follow the descending order_key sort.
		// grouped is a deferred query, so Count() below enumerates it again.
		var grouped = gradesList.GroupBy(grade_info => grade_info.term).Select(gradeGroup => new Grouping<string, GradeInfo>(gradeGroup.Key, gradeGroup));

		lv.ItemsSource = new ObservableCollection<Grouping<string, GradeInfo>>(grouped);
		this.Content = lv;

		// With no rows at all, the list that was just set is replaced by the label.
		if (grouped.Count() == 0)
		{
			this.Content = new StackLayout
			{
				Padding = Device.OnPlatform(new Thickness(8), new Thickness(8), new Thickness(8, 8, 8, 8)),
				Spacing = Device.OnPlatform(20, 20, 20),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					new Label {
						Text = "Brak ocen",
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						XAlign = TextAlignment.Center,
						YAlign = TextAlignment.Center,
						FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
					}
				}
			};
		}

	}

	static string GetCourseName(USOSApiProxy.UserCourseInfo grades, USOSApiProxy.UserCourseEditionInfo grade, KeyValuePair<string, USOSApiProxy.CourseUnitGrade> group_number_value)
	{
		return grade.course_name["pl"];
	}

	static string GetClassType(USOSApiProxy.UserCourseInfo grades, USOSApiProxy.UserCourseEditionInfo grade, string unit_id, KeyValuePair<string, USOSApiProxy.CourseUnitGrade> group_number_value)
	{
		// Returns an empty string when unit_id is null or missing from unit_info, or when the
		// unit's classtype_id is null or missing from classtype_info.
		var unit = unit_id != null && grades.unit_info.ContainsKey(unit_id) ? grades.unit_info[unit_id] : null;
		if (unit == null) return "";
		var classtype = unit.classtype_id != null && grades.classtype_info.ContainsKey(unit.classtype_id) ? grades.classtype_info[unit.classtype_id] : null;
		if (classtype == null) return "";
		return classtype.name_pl;
	}
}
}
