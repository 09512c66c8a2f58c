/*
 * Ready-to-play display that extends the shared base setup by hiding the menu's additional
 * backgrounds and showing the game screen's additional canvas.
 */
using Assets.Scripts.GameScreen;
using System;

namespace Assets.Scripts.Commands.Displays
{
    class DisplayReadyToPlayCommand : DisplayReadyToPlayCommandBase
    {
        public DisplayReadyToPlayCommand(Guid gameid) : base(gameid)
        {
        }

        protected override void AdditionalSetup()
        {
            ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
            MainGameScreenManager.Instance.AdditionalCanvas.SetActive(true);
        }
    }
}
