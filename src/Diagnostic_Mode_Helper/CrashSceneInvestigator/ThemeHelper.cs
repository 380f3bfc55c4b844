using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CrashSceneInvestigator
{
	internal static class ThemeHelper
	{
		/// <summary>
		/// Gives the form the program's own icon, kept in the program's resources
		/// </summary>
		public static void CustomiseIcon(Form form)
		{
			var resources = new ComponentResourceManager(typeof(UsageForm));
			form.Icon = (Icon) resources.GetObject("$this.Icon");
		}
	}
}
