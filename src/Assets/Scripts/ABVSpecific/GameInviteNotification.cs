/*
 * Binds the generic game invite notification to the ABV model types.
 */
using ddNet.Logic.ABV.Model;

namespace Assets.Scripts.ABVSpecific
{
    internal class GameInviteNotification : GameInviteNotificationBase<Game, Player, Statistics>
    {
    }
}
