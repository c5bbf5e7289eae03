/*
 * Keeps a stack of touch-event handlers in which only the top one is active, so a screen can push
 * its handler and restore the previous one by popping. CallbackState sends the stored state to the
 * active handler. The pointer handlers and Update have no body, and m_State is not set in this
 * file.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchManager : Singleton<TouchManager>, IPointerDownHandler, IPointerUpHandler 
{
	public enum STATE
	{
		NONE,
		TAP,
		CLICK,
		TAP_UP,
		TAP_DOWN,
		TAP_LEFT,
		TAP_RIGHT,
		SLIDE_UP,
		SLIDE_RIGHT,
		SLIDE_DOWN,
		SLIDE_LEFT,
		CLICK_BTN_PLAY,
		CLICK_MENU,
	}
	
	[SerializeField] Image m_TouchImage;
	
	Vector2 m_TouchStartPosition = Vector2.zero;
	Vector2 m_TouchEndPosition = Vector2.zero;
	
	STATE	m_State;
	
	System.Action<STATE> m_TouchEventCallback;
	
	/// <summary>
	/// A non-generic Stack, so entries come back as object and must be cast back to
	/// Action&lt;STATE&gt;.
	/// </summary>
	System.Collections.Stack m_EventStack = new System.Collections.Stack(); 
		 
	public void Init() 
	{
		m_TouchImage.enabled = false;
	}
	
	public void CallbackState()
	{
		if (m_TouchEventCallback != null) m_TouchEventCallback(m_State);
	}
	
	public void ClearCallback()
	{
		m_EventStack.Clear();
		m_TouchEventCallback = null;
	}
	
	public void PushCallback(System.Action<STATE> touchEventCallback)
	{
		// The pushed handler replaces the active one immediately, and the earlier handler stays
		// underneath.
		m_EventStack.Push(touchEventCallback);
		
		m_TouchEventCallback = touchEventCallback;
		
		Debug.Log("Push : " + m_EventStack.Count);
	}
	
	public void PopCallback()
	{
		// Stack.Pop throws InvalidOperationException if the stack is empty, so each pop must match
		// an earlier push.
		m_EventStack.Pop();
		
		if (m_EventStack.Count != 0)
			m_TouchEventCallback = m_EventStack.Peek() as Action<TouchManager.STATE>;
		else
			m_TouchEventCallback = null;
		
		Debug.Log("Pop : " + m_EventStack.Count);
	}

	void Update () {
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
