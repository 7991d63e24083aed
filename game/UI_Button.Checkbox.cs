using UnityEngine;

// The checkbox half of UI_Button: Start sets the box from checkboxOn, ExecuteCommand ticks it, and
// radio buttons untick each other with the "CheckboxOff" message.
public partial class UI_Button
{
	public virtual void CheckboxOn()
	{
		checkboxOn = true;
		if (checkbox)
		{
			checkbox.SetActive(true);
		}
	}

	public virtual void CheckboxOff()
	{
		checkboxOn = false;
		if (checkbox)
		{
			checkbox.SetActive(false);
		}
	}
}
