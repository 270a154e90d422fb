// Stand-in for the Unity engine: EventSystem (UnityEngine.EventSystems); the Terminal tells it when a click is over a UI element.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        // The scene's first active and enabled event system.
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem e in FindObjectsOfType<EventSystem>()) if (e.isActiveAndEnabled) return e;
                return null;
            }
        }

        // Pointer state, set by the Terminal: over a UI element only during a click's frame.
        internal static bool sPointerOver;
        internal static GameObject sSelected;

        public GameObject currentSelectedGameObject => sSelected;
        public bool IsPointerOverGameObject() => sPointerOver;
        public bool IsPointerOverGameObject(int pointerId) => sPointerOver;
    }
}
