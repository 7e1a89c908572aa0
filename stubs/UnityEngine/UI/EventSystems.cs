// Stand-in for Unity's UnityEngine.EventSystems (event data, handler interfaces, EventSystem; no raycasting): not Unity.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		/// <summary>
		/// The eventSystem argument is ignored and not stored in this stub.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 delta;
	}

	public class EventSystem : MonoBehaviour { }
}
