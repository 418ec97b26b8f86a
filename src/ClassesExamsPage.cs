/*
 * Exams page whose LoadData override is empty, so it loads nothing.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace miriLio
{
	class ClassesExamsPage : AsyncContentPage
	{
		protected override async Task LoadData ()
		{
			
		}
	}
}
