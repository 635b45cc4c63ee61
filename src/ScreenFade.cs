/*
 * Fades the screen to and from black through a sprite named SpriteFade under the UI root. Awake
 * finds that sprite and shows it fully opaque, so a scene starts black until FadeIn runs. FadeOut
 * and FadeIn are coroutines, run with StartCoroutine, and each changes the sprite's alpha once per
 * frame.
 */
using System.Collections;
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
	private struct SCREEN_FADE
	{
		public GameObject obj;
	}

	private SCREEN_FADE screen_fade;

	private GameObject uiCamera;

	private GameObject obj_ui_root;

	private float screen_fade_time = 0.5f;

	public void FadeTimeSet(float fade_time)
	{
		screen_fade_time = fade_time;
	}

	public float FadeTimeGet()
	{
		return screen_fade_time;
	}

	public void Awake()
	{
		uiCamera = GameObject.Find("UICamera");
		obj_ui_root = base.transform.Find("/UI Root").gameObject;
		screen_fade.obj = obj_ui_root.transform.FindChild("SpriteFade").gameObject;
		UISprite fade_sprite = screen_fade.obj.transform.GetComponent<UISprite>();
		screen_fade.obj.SetActive(true);
		fade_sprite.color = new Color(0f, 0f, 0f, 1f);
	}

	public IEnumerator FadeOut()
	{
		float tmp_local_alpha = 0f;
		UISprite fade_sprite = screen_fade.obj.transform.GetComponent<UISprite>();
		screen_fade.obj.SetActive(true);
		while (true)
		{
			fade_sprite.color = new Color(0f, 0f, 0f, tmp_local_alpha);
			// Rising by twice the frame time, alpha reaches 1 in about half a second, about 0.033
			// per frame at 60 fps.
			tmp_local_alpha += Time.deltaTime * 2f;
			if (tmp_local_alpha > 1f)
			{
				break;
			}
			yield return 0;
		}
		// The loop exits only after overshooting, so alpha is set to exactly 1 here.
		tmp_local_alpha = 1f;
		fade_sprite.color = new Color(0f, 0f, 0f, tmp_local_alpha);
	}

	public IEnumerator FadeIn()
	{
		float tmp_local_alpha = 1f;
		UISprite fade_sprite = screen_fade.obj.transform.GetComponent<UISprite>();
		while (true)
		{
			fade_sprite.color = new Color(0f, 0f, 0f, tmp_local_alpha);
			// Falling by the plain frame time, the fade-in takes about one second.
			tmp_local_alpha -= Time.deltaTime;
			if (tmp_local_alpha < 0f)
			{
				break;
			}
			yield return 0;
		}
		tmp_local_alpha = 0f;
		// The sprite is hidden once transparent, so it no longer covers the scene.
		screen_fade.obj.SetActive(false);
		fade_sprite.color = new Color(0f, 0f, 0f, tmp_local_alpha);
	}
}
