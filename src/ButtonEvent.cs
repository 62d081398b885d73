/*
 * Tracks pointer and selection flags for the Button on the same GameObject, and after each pointer
 * enter, exit, down or up event or select or deselect event it classifies the button as pressed,
 * highlighted or normal, then checks for disabled. Each handler sets its one flag before calling
 * EvaluateAndTransitionToSelectionState, so the classification sees the new value. Of the state
 * hooks, only OnPressed does anything: it plays a sound through MasterAudio. Events that arrive
 * while the Button is inactive are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Transitions between Normal and Pressed states based on button events
[ExecuteInEditMode]
public class ButtonEvent : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
{
	bool hasSelection;
	bool isPointerDown;
	bool isPointerInside;
	Button button;

	void Awake()
	{
		try
		{
			button = GetComponent<Button>();
			// A missing Button is logged rather than rethrown, so the flag resets below still run.
			if (button == null) {
				throw new MissingComponentException("It must require UnityEngine.UI.Button");
			}
		}
		catch (MissingComponentException e)
		{
			Debug.LogException(e);
		}
		
		this.hasSelection = false;
		this.isPointerDown = false;
		this.isPointerInside = false;
	}
	
	public void OnNormal()
	{
	}
	
	public void OnPressed()
	{
		MasterAudio.PlaySound("UIButton_Touch");
	}
	
	public void OnHighlight()
	{
	}
	
	public void OnDisabled()
	{
	}
	
	// Detect mouse hover
	public void OnPointerEnter( PointerEventData eventData )
	{
		this.isPointerInside = true;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	// Detect mouse hover
	public void OnPointerExit( PointerEventData eventData )
	{
		this.isPointerInside = false;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	// Detect touch release
	public void OnPointerUp( PointerEventData eventData )
	{
		// Only left-button presses and releases change isPointerDown; other buttons return without
		// re-evaluating.
		if( eventData.button != PointerEventData.InputButton.Left ) {
			return;
		}
		
		this.isPointerDown = false;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	// Detect touch
	public void OnPointerDown( PointerEventData eventData )
	{
		if( eventData.button != PointerEventData.InputButton.Left ) {
			return;
		}
		
		this.isPointerDown = true;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	public virtual void OnSelect( BaseEventData eventData )
	{
		this.hasSelection = true;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	public virtual void OnDeselect( BaseEventData eventData )
	{
		this.hasSelection = false;
		this.EvaluateAndTransitionToSelectionState(eventData);
	}
	
	void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
	{
		if (!this.button.IsActive())
			return;

		this.UpdateSelectionState(eventData);
		// This runs after UpdateSelectionState, so a Button that is active but not interactable
		// can get OnPressed or OnHighlight and then OnDisabled in the same event.
		this.InternalEvaluateAndTransitionToSelectionState(false);
	}
	
	protected void UpdateSelectionState(BaseEventData eventData)
	{
		if ( this.IsPressed(eventData) ) {
			this.OnPressed();
			return;
		}
		if ( this.IsHighlighted(eventData) ) {
			this.OnHighlight();
			return;
		}
		
		{
			this.OnNormal();
		}
	}
	
	private void InternalEvaluateAndTransitionToSelectionState(bool instant)
	{
		if (this.button.IsActive() && !this.button.IsInteractable())
			this.OnDisabled();
	}
	
	protected bool IsPressed(BaseEventData eventData)
	{
		// Pressed needs the left button held, plus either the pointer inside or, for a non-pointer
		// event, a selection. So a select event with the button held counts as pressed even when
		// the pointer is outside.
		return	this.button.IsActive() &&
				(this.hasSelection && !(eventData is PointerEventData) || this.isPointerInside) && 
				(this.isPointerDown);
	}
	
	protected bool IsHighlighted(BaseEventData eventData)
	{
		if ( !this.button.IsActive() ) {
			return false;
		}
		
		if (this.IsPressed(eventData)) {
			return false;
		}
		
		bool isHighlighted = false;
		// For non-pointer events, highlight simply follows selection.
		if (!(eventData is PointerEventData)) {
			isHighlighted = this.hasSelection;
		}
		
		if ( eventData is PointerEventData ) {
			PointerEventData pd = eventData as PointerEventData;
			// The first case is a drag: the pointer goes down inside, then exits. isPointerDown is
			// true, isPointerInside is false and pointerPress is this object, so the button shows
			// highlighted rather than pressed. The other two cases are hovering with nothing held,
			// when the press target is this object or none.
			isHighlighted = (this.isPointerDown && !this.isPointerInside && pd.pointerPress == gameObject) ||
				((!this.isPointerDown && this.isPointerInside && pd.pointerPress == gameObject) ||
				(!this.isPointerDown && this.isPointerInside && pd.pointerPress == null));
		}
		
		return isHighlighted;
	}
}
