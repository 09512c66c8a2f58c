using System;

/// <summary>
/// The signed-in account as the server names it (set from the server's game-list answers).
/// </summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
    public Guid Id { get; set; }
}
