/*
 * Invokes an inspector-configured event list when one chosen trigger occurs: the component being
 * enabled or disabled, or hover, press, click and select notifications. Pointer triggers fire only
 * while the component is enabled and any UIButton on the same object is enabled. Enable, disable
 * and Play fire without that check.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EventAction : MonoBehaviour
{
	public Button.ButtonClickedEvent actions;
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnEnable,
		OnDisable,
	};
	public EventAction.Trigger trigger;
	private bool mIsOver;

	private bool canPlay
	{
		get
		{
			if (!this.enabled)
			{
				return false;
			}
			UIButton button = base.GetComponent<UIButton>();
			return button == null || button.isEnabled;
		}
	}

	private void OnEnable()
	{
		if (this.trigger == EventAction.Trigger.OnEnable)
		{
			this.actions.Invoke();
		}
	}

	private void OnDisable()
	{
		if (this.trigger == EventAction.Trigger.OnDisable)
		{
			this.actions.Invoke();
		}
	}

	private void OnHover(bool isOver)
	{
		if (this.trigger == EventAction.Trigger.OnMouseOver)
		{
			// Only the OnMouseOver trigger suppresses repeated notifications with the same state,
			// using mIsOver to remember the last one.
			if (this.mIsOver == isOver)
			{
				return;
			}
			this.mIsOver = isOver;
		}
		if (this.canPlay)
		{
			if (isOver && this.trigger == EventAction.Trigger.OnMouseOver)
			{
				this.actions.Invoke();
			}
			else
			{
				if (!isOver && this.trigger == EventAction.Trigger.OnMouseOut)
				{
					this.actions.Invoke();
				}
			}
		}
	}

	private void OnPress(bool isPressed)
	{
		if (this.trigger == EventAction.Trigger.OnPress)
		{
			// The press trigger reuses mIsOver to remember the pressed state.
			if (this.mIsOver == isPressed)
			{
				return;
			}
			this.mIsOver = isPressed;
		}
		if (this.canPlay)
		{
			if (isPressed && this.trigger == EventAction.Trigger.OnPress)
			{
				this.actions.Invoke();
			}
			else
			{
				if (!isPressed && this.trigger == EventAction.Trigger.OnRelease)
				{
					this.actions.Invoke();
				}
			}
		}
	}

	private void OnClick()
	{
		if (this.canPlay && this.trigger == EventAction.Trigger.OnClick)
		{
			this.actions.Invoke();
		}
	}

	private void OnSelect(bool isSelected)
	{
		// A deselect always counts as hover-out, while a select counts as hover-in only under the
		// controller scheme.
		if (this.canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
		{
			this.OnHover(isSelected);
		}
	}

	public void Play()
	{
		this.actions.Invoke();
	}

}
