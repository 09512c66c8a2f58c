// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: parts attached to a game object.
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Base class of everything attached to a game object.</summary>
    public class Component : Object
    {
        internal GameObject gameObjectField;
        /// <summary>Awake has run (or, for engine parts without one, the part was woken).</summary>
        internal bool awoken;
        /// <summary>OnEnable has run and OnDisable has not run since.</summary>
        internal bool enabledCalled;
        internal bool started;
        /// <summary>Placeholder fields have been filled.</summary>
        internal bool filled;

        public GameObject gameObject => destroyed ? null : gameObjectField;

        public Transform transform => gameObjectField?.transformField;

        internal override string GetName() => gameObjectField?.name;

        internal override void SetName(string value)
        {
            if (gameObjectField != null) gameObjectField.name = value;
        }

        /// <summary>
        /// The state the typed <c>show</c> command prints for this part (text, toggle, button
        /// state), or null when it has nothing to show.
        /// </summary>
        protected internal virtual string ShowState() => null;

        public T GetComponent<T>() => destroyed || gameObjectField == null ? default(T) : gameObjectField.GetComponent<T>();

        public T[] GetComponents<T>() => destroyed || gameObjectField == null ? new T[0] : gameObjectField.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => destroyed || gameObjectField == null ? default(T) : gameObjectField.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => destroyed || gameObjectField == null ? new T[0] : gameObjectField.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => destroyed || gameObjectField == null ? default(T) : gameObjectField.GetComponentInParent<T>();
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        /// <summary>Enabling or disabling calls OnEnable/OnDisable while the object is active.</summary>
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!destroyed) LifeCycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => !destroyed && enabledField && gameObjectField != null && gameObjectField.activeInHierarchy;
    }
}
