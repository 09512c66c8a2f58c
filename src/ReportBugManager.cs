/// <summary>
/// The bug report panel (its object is the panel).
/// </summary>
public class ReportBugManager : zfMonoBehaviourSingleton<ReportBugManager>
{
    /// <summary>Opens the panel without waiting for the report.</summary>
    public void ShowWithoutPromise()
    {
        gameObject.SetActive(true);
    }
}
