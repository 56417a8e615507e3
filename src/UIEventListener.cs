/*
 * Attaches to a GameObject as an EventTrigger and forwards pointer events to public delegate
 * fields, so callers subscribe through UIEventListener.Get(go).onClick and similar. Click, enter,
 * exit, drag, and pointer down and up go to the delegates; the other overrides only defer to
 * EventTrigger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
 
public class UIEventListener : EventTrigger{
	public System.Action onClick;
	public System.Action<PointerEventData> onPointerEnterEvent;
	public System.Action<PointerEventData> onPointerPressEvent;
	public System.Action<PointerEventData> onPointerExitEvent;
	public System.Action<PointerEventData> onDrag;	
	public System.Action<bool> onPress;
	
	/// <summary>
	/// Reuses an existing listener, so repeated Get calls on one object share a single component
	/// and its delegates; assigning with = replaces an earlier handler.
	/// </summary>
	public static UIEventListener Get(GameObject go){
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
	
	public override void OnBeginDrag(PointerEventData eventData) {
		base.OnBeginDrag (eventData);
	}

	public override void OnCancel(BaseEventData eventData) {
		base.OnCancel (eventData);
	}

	public override void OnDeselect(BaseEventData eventData) {
		base.OnDeselect (eventData);
	}

	/// <summary>
	/// Because base is not called, drag entries set up on the EventTrigger itself do not fire; the
	/// same holds for click, down, enter, exit and up.
	/// </summary>
	public override void OnDrag(PointerEventData eventData) {
		if(onDrag != null) onDrag(eventData);
	}

	public override void OnDrop(PointerEventData eventData) {
		base.OnDrop (eventData);
	}

	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag (eventData);
	}

	//物件初始化,提供类属性的初始化的机会
	public override void OnInitializePotentialDrag(PointerEventData eventData) {
		base.OnInitializePotentialDrag (eventData);
	}

	public override void OnMove(AxisEventData eventData) {
		base.OnMove (eventData);
	}

	public override void OnPointerClick(PointerEventData eventData) {
		if(onClick != null) onClick();
	}

	/// <summary>
	/// onPress receives true here and false in OnPointerUp, so one handler can track the held
	/// state; onPointerPressEvent gets the raw event on down only.
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData) {
		if(onPress != null) onPress(true);
		if(onPointerPressEvent != null) onPointerPressEvent(eventData);
	}

	public override void OnPointerEnter(PointerEventData eventData) {
		if(onPointerEnterEvent != null) onPointerEnterEvent(eventData);
	}

	public override void OnPointerExit(PointerEventData eventData) {
		if(onPointerExitEvent != null) onPointerExitEvent(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData) {
		if(onPress != null) onPress(false);
	}

	public override void OnScroll(PointerEventData eventData) {
		base.OnScroll (eventData);
	}

	public override void OnSelect(BaseEventData eventData) {
		base.OnSelect (eventData);
	}

	public override void OnSubmit(BaseEventData eventData) {
		base.OnSubmit (eventData);
	}

	public override void OnUpdateSelected(BaseEventData eventData) {
		base.OnUpdateSelected (eventData);
	}
}
