// Stands in for the Unity engine: the UI event system (headless: no pointer over the UI, nothing selected).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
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

		/// <summary>Nothing is selected: the start program clicks UI through the components themselves.</summary>
		public GameObject currentSelectedGameObject { get { return null; } }

		/// <summary>The pointer (set only for the board) is never over the UI.</summary>
		public bool IsPointerOverGameObject() { return false; }
	}
}
