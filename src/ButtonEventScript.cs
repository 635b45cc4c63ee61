/*
 * Relays UI button events to the title screen and keeps left and right press states for other code
 * to poll. Hover events on the two start buttons set flags on the GameModeTitle component of the
 * main camera, which Start must fetch first. The press and release handlers keep a flag true only
 * while its button is held, and the two getters return those flags. The remaining handlers only
 * write debug messages.
 */
using UnityEngine;

public class ButtonEventScript : MonoBehaviour
{
	private GameModeTitle script_title;

	private bool button_push_flg_l;

	private bool button_push_flg_r;

	private void Start()
	{
		script_title = Camera.mainCamera.GetComponent<GameModeTitle>();
	}

	public void Test_OnHoverOver()
	{
		// Chooses by the name of the button now raising the event, so a name not listed does
		// nothing.
		switch (UIButton.current.name)
		{
		case "ButtonBanner":
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.unity3d.delbo");
			break;
		case "ButtonTitleStart_1":
			script_title.button_push_start_l_flg = true;
			script_title.title_loop_end_flg = true;
			break;
		case "ButtonTitleStart_2":
			script_title.button_push_start_r_flg = true;
			script_title.title_loop_end_flg = true;
			break;
		}
	}

	public void Test_OnHoverOut()
	{
		Debug.Log("Test_OnHoverOut = " + base.gameObject.name);
	}

	public void ButtonL_OnPress()
	{
		button_push_flg_l = true;
	}

	public void ButtonL_OnRelease()
	{
		button_push_flg_l = false;
	}

	public void ButtonR_OnPress()
	{
		button_push_flg_r = true;
	}

	public void ButtonR_OnRelease()
	{
		button_push_flg_r = false;
	}

	public void Test_OnSelect()
	{
		Debug.Log("Test_OnSelect");
	}

	public void Test_OnDeselect()
	{
		Debug.Log("Test_OnDeselect");
	}

	public void Test_OnClickOrTap()
	{
		Debug.Log("Test_OnClickOrTap");
	}

	public void Test_OnDoubleClickOrTap()
	{
		Debug.Log("Test_OnDoubleClickOrTap");
	}

	public bool Button_L_FlgGet()
	{
		return button_push_flg_l;
	}

	public bool Button_R_FlgGet()
	{
		return button_push_flg_r;
	}
}
