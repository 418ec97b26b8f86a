/*
 * Page titled for ECTS credits; LoadData is empty, so nothing is loaded.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace miriLio
{
	public class ClassesECTSPage : AsyncContentPage
	{
		public ClassesECTSPage() : base()
		{
			Title = "Punkty ECTS";

		}

		protected override async Task LoadData ()
		{
			
		}

	}
}
