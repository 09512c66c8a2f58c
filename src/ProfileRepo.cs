/// <summary>
/// The profiles the client has fetched from the server for the signed-in account.
/// </summary>
public class ProfileRepo : zfMonoBehaviourSingleton<ProfileRepo>
{
    /// <summary>The account is left: what was fetched for it no longer holds.</summary>
    public void Logout()
    {
    }
}
