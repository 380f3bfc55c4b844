namespace CrashSceneInvestigator
{
    public delegate void InvestigationDelegate(object sender, InvestigationEventArgs e);
}
