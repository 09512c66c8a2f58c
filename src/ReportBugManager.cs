using _GarvoVoLibs;
using UnityEngine;

/// <summary>
/// The bug report panel: the player describes the fault and sends it;
/// the client's recent log (and a local game's state) goes to the server with it.
/// </summary>
public class ReportBugManager : zfMonoBehaviourSingleton<ReportBugManager>
{
    public GameObject Panel;

    private string description = string.Empty;

    /// <summary>Opens the panel without waiting for the report; the field keeps what it shows.</summary>
    public void ShowWithoutPromise()
    {
        Panel.SetActive(true);
    }

    /// <summary>The description field's text changed.</summary>
    public void DescriptionChanged(string text)
    {
        description = text ?? string.Empty;
    }

    /// <summary>
    /// The send button: uploads the report for the open game (asking to sign in first when the
    /// device is not signed in) and closes the panel. On a failure the upload shows the network
    /// error and the panel stays open to send again.
    /// </summary>
    public void SendClicked()
    {
        Db.TryUploadLog(GameHolder.Instance.CurrentGameGuid, description, ParameterHolder.Instance.Prefix, false)
            .Done(reply => Panel.SetActive(false));
    }
}
