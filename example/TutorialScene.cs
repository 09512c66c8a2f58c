using System.Reflection;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The tutorial's part of the scene: the menu entry with its start points and the wiki link,
    /// the overlay's buttons (the blocker a click on which moves a step on, the exit), and the
    /// highlight every worker piece carries as its child 3.
    /// </summary>
    public static class TutorialScene
    {
        public static void Build()
        {
            var entry = Object.FindObjectOfType<TutorialMenuManager>();
            var mainMenu = Object.FindObjectOfType<MenuManager>().transform.Find("MainMenu");
            var tutorial = Button("Tutorial", mainMenu, entry, "StartTutorial");
            entry.TutorialImage = tutorial.gameObject.AddComponent<Image>();
            Button("Tutorial Checkpoint 1", mainMenu, entry, "StartCheckpoint1");
            Button("Tutorial Checkpoint 2", mainMenu, entry, "StartCheckpoint2");
            Button("Tutorial Wiki", mainMenu, entry, "GotoWIKI");

            var overlay = Object.FindObjectOfType<TutorialScreenManager>();
            overlay.Blocker = new GameObject("Blocker");
            overlay.Blocker.transform.SetParent(overlay.transform);
            Scene.Wire(overlay.Blocker.AddComponent<Button>(), overlay, "Clicked");
            Button("Exit Tutorial", overlay.transform, overlay, "ExitClicked");

            var workers = Object.FindObjectOfType<WorkerPlacementManager>();
            var prefab = (GameObject)typeof(WorkerPlacementManager)
                .GetField("WorkerP1Prefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(workers);
            prefab.name = "WorkerP1";
            var highlight = new GameObject("Highlight");
            highlight.transform.SetParent(prefab.transform);
            highlight.AddComponent<PlaygroundParticlesC>();
            highlight.SetActive(false);
        }

        private static Button Button(string name, Transform parent, Component target, string method)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            var button = go.AddComponent<Button>();
            Scene.Wire(button, target, method);
            return button;
        }

    }
}
