// Replacement for the NGUI library (3.5 shapes), written from the project's callers: widgets keep
// their colour, rect and sprite name; buttons and popup lists run their event delegates. The
// project's own NGUI files (AnimationOrTween, UIViewport, UIButtonActivate, LanguageSelection) stay
// in src/.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract void SetRect(float x, float y, float width, float height);
}

public abstract class UIWidget : UIRect
{
	public Color color = Color.white;
	public Rect rect;

	public override void SetRect(float x, float y, float width, float height)
	{
		rect = new Rect(x, y, width, height);
	}
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UIButton : MonoBehaviour
{
	// The button whose click is being handled.
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void Click()
	{
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string m_value;

	// A new value runs onChange with current set to this list.
	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

// No language data ships with the project, so no language is known.
public static class Localization
{
	public static string[] knownLanguages { get { return null; } }
	public static string language { get; set; }
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActiveRecursively(state);
	}
}
