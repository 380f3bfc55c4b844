/*
 * Shows a form whose intro label gets either a default line with the product version or a
 * caller-supplied message when the form loads.
 */
using System;
using System.Windows.Forms;

namespace CrashSceneInvestigator
{
	public partial class UsageForm :
		Form
	{
		public UsageForm()
		{
			InitializeComponent();

			_introText = String.Format(
				"Diagnostic Mode Helper gathers log files ({0}).",
				Products.CsiProduct.Version);
		}

		public UsageForm(string message)
		{
			InitializeComponent();

			_introText = message;
			// The message variant is 26 pixels taller than the default form.
			this.Height += 26;
		}

		//—————————————————————————————————————————————————————————————————————————————————————————
		private void UsageForm_Load(object sender, EventArgs e)
		{
			// Copied from the field set by whichever constructor ran.
			introLabel.Text = _introText;

			ThemeHelper.CustomiseIcon(this);
		}

		#region Disposal...

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion  // Disposal...

		private readonly string _introText;
	}
}
