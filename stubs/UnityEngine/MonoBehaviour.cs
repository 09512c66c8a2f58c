// Stand-in for UnityEngine.MonoBehaviour: the base of the project's scripts, with coroutines and
// Invoke on the frame clock. The magic methods (Awake, Start, Update, ...) are found by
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
            return Coroutines.Start(this, routine, null);
        }

        /// <summary>Starts the named method (returning IEnumerator) as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = LifeCycle.CallByName(this, methodName, null) as IEnumerator;
            if (routine == null) return null;
            if (destroyed || gameObjectField == null || !gameObjectField.activeInHierarchy) return null;
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        /// <summary>Calls the named method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public bool IsInvoking() => Invokes.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
