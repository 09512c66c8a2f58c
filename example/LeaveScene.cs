using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The ways out of a game and of the program: the game screen's menu button and the menu it
    /// opens (to the main menu, to the running games, surrender), and the main menu's exit button.
    /// The question these ask is the YesNoActionPanel's (its text and yes/no buttons are the
    /// placeholders QuestionText, YesButton, NoButton).
    /// </summary>
    public static class LeaveScene
    {
        public static void Build()
        {
            var game = Object.FindObjectOfType<MainGameScreenManager>();
            // On the additional canvas, which is shown while a game is open.
            var menu = new GameObject("GameMenu");
            menu.transform.SetParent(game.AdditionalCanvas.transform);
            game.MenuTweener = menu.AddComponent<zfUGUITweener>();
            Scene.Wire(Button("Open Menu", game.AdditionalCanvas.transform), game, "MenuClicked", false);
            Scene.Wire(Button("ToMainMenu", menu.transform), game, "ToMainMenuClicked");
            Scene.Wire(Button("ToRunningGames", menu.transform), game, "ToRunningGamesClicked");
            Scene.Wire(Button("Surrender", menu.transform), game, "SurrenderClicked");

            var mainMenu = Object.FindObjectOfType<MenuManager>().transform.Find("MainMenu");
            var exit = Button("Quit", mainMenu);
            Scene.Wire(exit, exit.gameObject.AddComponent<ExitGameButton>(), "OnClick");
        }

        private static Button Button(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<Button>();
        }
    }
}
