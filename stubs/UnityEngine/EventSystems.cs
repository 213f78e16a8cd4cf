// Stands in for the Unity engine: the UI event system. The start program selects what it clicks.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem _current;

		/// <summary>Made on first use.</summary>
		public static EventSystem current
		{
			get
			{
				if (!_current) _current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return _current;
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		/// <summary>The pointer is over the UI while a selected object is active.</summary>
		public bool IsPointerOverGameObject() { return currentSelectedGameObject != null && currentSelectedGameObject.activeInHierarchy; }
	}
}
