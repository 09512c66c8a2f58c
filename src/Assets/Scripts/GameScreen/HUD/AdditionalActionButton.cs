/*
 * Clears the current extra action buttons, then asks MessageManager to run the action named by
 * ActionType for the player the actions manager last displayed.
 */
using UnityEngine;

namespace Assets.Scripts.GameScreen.HUD
{
    class AdditionalActionButton : MonoBehaviour
    {
        #region Publics
        public string ActionType;
        #endregion

        #region Event Handlers
        public void Clicked()
        {
            // Clear only despawns buttons and keeps CurrentPlayer, so the player Id read next is
            // still valid.
            zfMonoBehaviourSingleton<AdditionalActionsManager>._.Clear();
            zfMonoBehaviourSingleton<MessageManager>._.RequestAdditionalAction(
                zfMonoBehaviourSingleton<AdditionalActionsManager>._.CurrentPlayer.Id, ActionType);
        }
        #endregion
    }
}
