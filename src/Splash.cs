/*
 * Plays the splash sequence once at startup: it waits three frames, calls
 * AdvertisementHandler.DisableAds, hides the title and speed UI, spawns the dive splash prefab,
 * fades in, holds for about 1.2 seconds, fades out and destroys the prefab. Awake caches every UI
 * object by name under "/UI Root" and the fade script from "Main Camera", so Calc relies on those
 * lookups having succeeded. A caller that yields on StartCoroutine(Calc()) resumes only after the
 * prefab is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
	// object
	private GameObject obj_ui_root;
	// スクリプト
	private ScreenFade script_screen_fade;
	
	// NGUIのUI用オブジェクト関連
	private GameObject uiCamera;			// NGUIのUI用カメラ
	private GameObject obj_splash_logo;	// スプラッシュのロゴ

	// タイトル動画
	private GameObject obj_title_bg;		// タイトルの背景パネル
	private GameObject obj_title_car;		// 車のスプライトオブジェクト
	private GameObject obj_title_start_1;	// 「Start」のスプライトオブジェクト１
	private GameObject obj_title_start_2;	// 「Start」のスプライトオブジェクト２
	private GameObject obj_button_banner;	// Bannerボタンオブジェクト
	private GameObject obj_title_stripe;	// 横縞

	private GameObject obj_speed_suji_xx0;	// スピード数字（xx0）
	private GameObject obj_speed_suji_x0x;	// スピード数字（x0x）
	private GameObject obj_speed_suji_0xx;	// スピード数字（0xx）
	private GameObject obj_km;				// スピード数字（kmオブジェクト）
	private GameObject obj_speed_suji_xx0_VR;// VRスピード数字（xx0）
	private GameObject obj_speed_suji_x0x_VR;// VRスピード数字（x0x）
	private GameObject obj_speed_suji_0xx_VR;// VRスピード数字（0xx）
	private GameObject obj_km_VR;			// VRスピード数字（kmオブジェクト）

	private GameObject obj_dive_splash;		// スプラッシュのプレハブの複製判定

	void Awake()
	{
		// The leading slash searches from the scene root; if UI Root or any child below is
		// missing, reading .gameObject on the null result throws, so Awake fails here.
		obj_ui_root = transform.Find("/UI Root").gameObject;
		// The fade comes from the object named Main Camera rather than Camera.main, so renaming
		// that object breaks both fades.
		script_screen_fade = GameObject.Find("Main Camera").GetComponent<ScreenFade>();
		// UI関連の紐づけ
		obj_title_bg = obj_ui_root.transform.FindChild("ButtonTitle").gameObject;
		obj_title_car = obj_ui_root.transform.FindChild("SpriteTitleCar").gameObject;
		obj_title_start_1 = obj_ui_root.transform.FindChild("SpriteTitleStart_1").gameObject;
		obj_title_start_2 = obj_ui_root.transform.FindChild("SpriteTitleStart_2").gameObject;
		obj_button_banner = obj_ui_root.transform.FindChild("ButtonBanner").gameObject;
		obj_title_stripe = obj_ui_root.transform.FindChild("SpriteTitleStripe").gameObject;

		obj_speed_suji_xx0 = obj_ui_root.transform.FindChild("SpriteSpeedSuji_xx0").gameObject;
		obj_speed_suji_x0x = obj_ui_root.transform.FindChild("SpriteSpeedSuji_x0x").gameObject;
		obj_speed_suji_0xx = obj_ui_root.transform.FindChild("SpriteSpeedSuji_0xx").gameObject;
		obj_km = obj_ui_root.transform.FindChild("SpriteKm").gameObject;
		obj_speed_suji_xx0_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_xx0_VR").gameObject;
		obj_speed_suji_x0x_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_x0x_VR").gameObject;
		obj_speed_suji_0xx_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_0xx_VR").gameObject;
		obj_km_VR = obj_ui_root.transform.FindChild("SpriteKm_VR").gameObject;

	}

	public IEnumerator Calc()
	{
		// wait
        yield return 0;
		yield return 0;	// 1Frameだと表示が乱れた
		yield return 0;	// 念のため
		// ここで広告の無効化
		AdvertisementHandler.DisableAds();

		// 経過時間
		float tmp_local_time = 0;

		// 各UIを消しておく
		obj_title_bg.SetActive(false);
		// Hidden before the fade-in so the splash shows only the prefab, whatever state the title
		// and speed UI were left in.
		obj_title_car.SetActive(false);
		obj_title_start_1.SetActive(false);
		obj_title_start_2.SetActive(false);
		obj_button_banner.SetActive(false);
		obj_title_stripe.SetActive(false);
		// スピード表示
		obj_speed_suji_xx0.SetActive(false);
		obj_speed_suji_x0x.SetActive(false);
		obj_speed_suji_0xx.SetActive(false);
		obj_km.SetActive(false);
		// VRスピード表示
		obj_speed_suji_xx0_VR.SetActive(false);
		obj_speed_suji_x0x_VR.SetActive(false);
		obj_speed_suji_0xx_VR.SetActive(false);
		obj_km_VR.SetActive(false);

		// スプラッシュのレプリカ
		obj_dive_splash = (GameObject)Instantiate(Resources.Load("Prefabs/Obj_DiveSplash"), 
				new Vector3(0.0f, 0.0f, 0.0f), Quaternion.Euler(0,0,0));

		// フェードイン
		yield return StartCoroutine(script_screen_fade.FadeIn());

		// Counts elapsed frame time until it passes 1.2 s; at 60 fps, about 0.0167 s a frame, that
		// takes 73 frames.
		while(true)
		{
			tmp_local_time += Time.deltaTime;
			if(tmp_local_time > 1.2f)
			{
				break;
			}
			yield return 0;
		}

		// フェードアウト
		yield return StartCoroutine(script_screen_fade.FadeOut());

		// スプラッシュのレプリカは削除しておく
		if(obj_dive_splash != null)
		{
			// Destroyed only after the fade-out, so the prefab stays in view until the fade-out
			// completes.
			Destroy(obj_dive_splash);
		}
	}
}
