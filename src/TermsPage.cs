/*
 * Lists the user's terms, newest first, as a table whose cells each open ClassesGradesPage for one
 * term. LoadData fetches all grades through App.api in one call, keeps them in the grades field
 * and builds the table. Every page it opens gets the chosen term together with that same grades
 * object. On a failed fetch it logs the error, calls ShowError with a code from Logger.LastResp
 * and returns before building the table.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using miriLio.Helpers;

using USOSApiProxy;
using System.Collections.ObjectModel;

namespace miriLio
{
    public class TermsPage : AsyncContentPage
    {
        #region Additional Helper Types

        public class GradeInfo
        {
            public string course_name { get; set; }
            public string grade { get; set; }
            public string term { get; set; }
        }

        /// <summary>
        /// An observable collection tagged with a group Key, and the constructor copies the items
        /// into it in enumeration order.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                foreach (var item in items)
                    Items.Add(item);
            }
        }
        #endregion

        #region Constructors

        public TermsPage()
        {
            Title = "Moje Oceny";
        }

        #endregion

        #region Events
        UserCourseInfo grades;
        protected override async Task LoadData()
        {
            Exception exception = null;
            try
            {
                grades = await App.api.GetUsersGrades();
            }
            catch (Exception e)
            {
                exception = e;
            }

            if (exception != null)
            {
                await Logger.TraceError("Cannot load News Data: {0}", exception, exception.Message);
                ShowError("Wystąpił problem podczas pobierania danych.", string.Format("Połączenie nie powiodło się z powodu błędu: {0} (Brak połączenia ze stroną ZALROBEX)", Logger.LastResp.GetCode("TP8")));
                return;
            }
            // terms is a deferred query, so Any, First and the foreach each re-sort grades.terms.
            // They yield the same objects, so the end date set on the first term is still seen in
            // the loop.
            var terms = grades.terms.OrderByDescending(d => d.order_key);
            // The newest term's end date is pushed 200 days into the future, so it is treated as
            // not yet finished. This changes the shared object that ClassesGradesPage later
            // receives. A student with no terms yet gets an empty table.
            if (terms.Any())
                terms.First().end_date = DateTime.Now.AddDays(200);

            var section = new TableSection("Wybierz semestr");
            var table = new TableView() { HasUnevenRows = true, Root = new TableRoot { section } };
            foreach (var item in terms)
            {
                var cell = new GradeHeaderTermCell
                {
                    BindingContext = item
                };
                // The whole grades object is passed along with the tapped term, so the next page
                // works from data already loaded here.
                cell.Tapped += async (s, e) => await App.navPage.PushAsync(new ClassesGradesPage(item, this.grades));
                section.Add(cell);
            }

            Content = table;
        }

        private void list_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not UserTermsInfo become null and are ignored.
            var item = e.Item as UserTermsInfo;
            if (item == null)
                return;

            App.navPage.PushAsync(new ClassesGradesPage(item, grades));
        }
        #endregion
    }
}
