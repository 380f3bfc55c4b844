namespace CrashSceneInvestigator
{
	/// <summary>
	/// Hands on each activity and message of an investigation to whoever listens for it
	/// </summary>
	public class Notifier
	{
		public event InvestigationDelegate Activity;
		public event InvestigationDelegate Message;

		public void TellActivity(string text)
		{
			if (Activity != null)
			{
				Activity(this, new InvestigationEventArgs("", text));
			}
		}

		public void PostMessage(string title, string text)
		{
			if (Message != null)
			{
				Message(this, new InvestigationEventArgs(title, text));
			}
		}
	}
}
