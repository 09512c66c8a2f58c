// Stand-in for UnityEngine.MonoBehaviour: the base of the project's scripts, with coroutines on
// the frame clock. The magic methods (Awake, Start, Update, ...) are found by
// reflection as Unity does (see StandIn/LifeCycle.cs).
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Base class of scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts a coroutine; it runs up to its first yield now and is then stepped once per
        /// frame after Update. Starting one on an inactive object fails as in Unity.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || gameObjectField == null || !gameObjectField.activeInHierarchy)
            {
                Application.RaiseLog("Coroutine couldn't be started because the game object '" + name + "' is inactive!", "", LogType.Error);
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
    }
}
