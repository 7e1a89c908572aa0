// Stand-in for Unity's UnityEngine.UI components (state only, nothing drawn) and CanvasGroup/Canvas: not Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A click reaches onClick only while the button is active, enabled and interactable.
		public void OnPointerClick(PointerEventData eventData)
		{
			// Any click invokes onClick here, whichever pointer button; Unity's Button reacts only
			// to the left button.
			if (gameObject.activeInHierarchy && IsInteractable()) onClick.Invoke();
		}
	}

	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true, inertia = true;
		public float decelerationRate = 0.135f;
		public Vector2 velocity;
		bool dragging;

		public void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; dragging = true; }
		public void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			Vector2 d = new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
			// The content moves by the raw delta with no limit at the viewport's edges, unlike
			// Unity's ScrollRect, which applies its movement type (elastic by default) there.
			content.anchoredPosition = content.anchoredPosition + d;
			float dt = Time.unscaledDeltaTime;
			if (dt > 0f) velocity = d / dt;
		}
		public void OnEndDrag(PointerEventData eventData) { dragging = false; if (!inertia) velocity = Vector2.zero; }

		// Inertia as Unity's: the content keeps moving while the velocity decays.
		void LateUpdate()
		{
			float dt = Time.unscaledDeltaTime;
			if (dragging || velocity == Vector2.zero || dt <= 0f) return;
			if (content != null) content.anchoredPosition = content.anchoredPosition + velocity * dt;
			velocity *= Mathf.Pow(decelerationRate, dt);
			if (velocity.magnitude < 1f) velocity = Vector2.zero;
		}
	}
}
