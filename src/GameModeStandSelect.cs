/*
 * Runs a pre-game coroutine that ends by switching Main to GAME mode. On the first call only, it
 * shows a language-dependent intro panel and card for eight seconds between a fade-in and a
 * fade-out. On every call it then builds paired background and digit sprites centred on the middle
 * of each screen half, slides two stripes into place, and counts down from 5 to 0 over six seconds
 * with a sound per step. After fading out it destroys every spawned object. Awake must have cached
 * its collaborators before Calc starts.
 */
using UnityEngine;
using System.Collections;

public class GameModeStandSelect : MonoBehaviour
{  
	
	private Main script_main;

	private AudioSeSystem script_audio_se_system;

	private ScreenFade script_screen_fade;

	private GameModeGame script_game;

	private GameObject obj_select_1;
	private GameObject obj_select_2;
	private GameObject obj_ui_root;

	private GameObject obj_title_stripe;
	private GameObject obj_title_stripe_2;

	private GameObject obj_stripe_adjust_bg;
	private GameObject obj_stripe_adjust_bg_VR;
	
	private GameObject obj_sprite_adust_suji;
	private GameObject obj_sprite_adust_suji_VR;

	private GameObject obj_line;
	private GameObject obj_setumei;
	private GameObject obj_setumei_card;

	private GameObject obj_sprite_white_bg;

	/// <summary>
	/// Stays set for the life of this component, so the intro in Calc runs only on the first call;
	/// later calls go straight to the countdown.
	/// </summary>
	private bool line_first_flg;

	private void Awake()
	{
		// Looks up collaborators through the main camera and by scene object name; if one is
		// missing, the chained GetComponent call throws.
		script_main = Camera.mainCamera.GetComponent<Main>();
		script_audio_se_system = GameObject.Find ("AudioSeSystem").GetComponent<AudioSeSystem>();
		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame> ();
		obj_ui_root = transform.Find ("/UI Root").gameObject;
		script_screen_fade = Camera.mainCamera.GetComponent<ScreenFade>();
	}

	public IEnumerator Calc(){

		// One flag per digit, so each countdown sound plays on the first frame its threshold is
		// reached and not on later frames.
		bool time_once_flg_4 = false;
		bool time_once_flg_3 = false;
		bool time_once_flg_2 = false;
		bool time_once_flg_1 = false;
		bool time_once_flg_0 = false;

		//スプライト
		float time = 8.0f;
		if(line_first_flg == false){
			line_first_flg = true;
			// The four intro objects are created at the origin; one frame passes before their
			// sprites and rects are set.
			obj_sprite_white_bg = Instantiate(Resources.Load("Prefabs/OBJ_SpriteWhiteBg"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
			obj_line = Instantiate(Resources.Load("Prefabs/OBJ_SpriteLine"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
			obj_setumei = Instantiate(Resources.Load("Prefabs/OBJ_SpriteSetumei_JP"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
			obj_setumei_card = Instantiate(Resources.Load("Prefabs/OBJ_SpriteSetumeiCard"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
			yield return 0;

			UISprite tmp_local_sprite_setumei = obj_setumei.transform.GetComponent<UISprite>();
			if(Application.systemLanguage == SystemLanguage.Japanese){
				tmp_local_sprite_setumei.spriteName = "setumei_JP";
			}else{
				tmp_local_sprite_setumei.spriteName = "setumei_EN";
			}

			UIRect rect_setumei = obj_setumei.transform.GetComponent<UIRect>();
			// Centres the 394-wide panel on Screen.width/4, the middle of the right half: at width
			// 1280, x = -197 + 320 = 123, so it spans 123..517.
			rect_setumei.SetRect( -197.0f + (Screen.width * 0.5f) * 0.5f , -82.5f , 394.0f , 165.0f);

			rect_setumei = obj_setumei_card.transform.GetComponent<UIRect>();
			// The card mirrors this on the left half: at width 1280, x = -220 - 320 = -540,
			// spanning -540..-100 around -320.
			rect_setumei.SetRect( -220.0f - (Screen.width * 0.5f) * 0.5f , -200.5f , 440.0f , 401.0f);

			// The fade-in is started but not awaited, so the eight-second hold runs while it
			// plays.
			StartCoroutine( script_screen_fade.FadeIn() );

			while(true){

				// Holds for 8 s of frame time and exits on the first frame the timer goes below
				// zero.
				if(time < 0.0f){
					break;
				}

				time -= Time.deltaTime;

				yield return 0;
			}

			// Waits for the fade-out to finish before hiding; the intro objects stay alive until
			// the cleanup at the end.
			yield return StartCoroutine( script_screen_fade.FadeOut() );

			obj_sprite_white_bg.SetActive(false);
			obj_line.SetActive(false);
			obj_setumei.SetActive(false);
			obj_setumei_card.SetActive(false);
		}

		// Every call builds a fresh set from here: two copies of one background prefab and two of
		// one digit prefab, renamed so each pair can be told apart in the hierarchy, plus two
		// stripes.
		obj_stripe_adjust_bg = Instantiate(Resources.Load("Prefabs/OBJ_SpriteAdjustBg"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		obj_stripe_adjust_bg.name = "SpriteAdjustBg";

		obj_stripe_adjust_bg_VR = Instantiate(Resources.Load("Prefabs/OBJ_SpriteAdjustBg"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		obj_stripe_adjust_bg_VR.name = "SpriteAdjustBg_VR";

		obj_title_stripe = Instantiate(Resources.Load("Prefabs/OBJ_SpriteSetumeiStripe"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		obj_title_stripe_2 = Instantiate(Resources.Load("Prefabs/OBJ_SpriteSetumeiStripe_INV"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		
		obj_sprite_adust_suji = Instantiate(Resources.Load("Prefabs/OBJ_SpriteAdustSuji"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		obj_sprite_adust_suji.name = "OBJ_SpriteAdustSuji";

		obj_sprite_adust_suji_VR = Instantiate(Resources.Load("Prefabs/OBJ_SpriteAdustSuji"), new Vector3 (0.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0)) as GameObject;
		obj_sprite_adust_suji_VR.name = "OBJ_SpriteAdustSuji_VR";

		UIRect rect_title_stripe = obj_title_stripe.transform.GetComponent<UIRect>();
		UIRect rect_title_stripe_2 = obj_title_stripe_2.transform.GetComponent<UIRect>();

		{
			UISprite tmp_local_stripe_bg = obj_stripe_adjust_bg.transform.GetComponent<UISprite>();
			if(Application.systemLanguage == SystemLanguage.Japanese){
				tmp_local_stripe_bg.spriteName = "Adjust_Bg";
			}else{
				tmp_local_stripe_bg.spriteName = "Adjust_Bg_en";
			}
		}

		{
			UISprite tmp_local_stripe_bg = obj_stripe_adjust_bg_VR.transform.GetComponent<UISprite>();
			if(Application.systemLanguage == SystemLanguage.Japanese){
				tmp_local_stripe_bg.spriteName = "Adjust_Bg";
			}else{
				tmp_local_stripe_bg.spriteName = "Adjust_Bg_en";
			}
		}

		obj_stripe_adjust_bg.SetActive(true);
		obj_stripe_adjust_bg_VR.SetActive(true);

		obj_sprite_adust_suji.SetActive(true);
		obj_sprite_adust_suji_VR.SetActive(true);

		//数字
		UISprite sprite_adust_suji = obj_sprite_adust_suji.transform.GetComponent<UISprite>();
		sprite_adust_suji.spriteName = "num5";

		UISprite sprite_adust_suji_VR = obj_sprite_adust_suji_VR.transform.GetComponent<UISprite>();
		sprite_adust_suji_VR.spriteName = "num5";

		yield return 0;
		// After one frame, the digit is centred on +W/4 and its VR copy on -W/4, while the
		// backgrounds go the other way: normal at -W/4, VR at +W/4. Sizes are fixed; only x
		// depends on Screen.width.
		sprite_adust_suji.SetRect(-150.0f + (Screen.width * 0.5f) * 0.5f , -301.0f , 300.0f , 300.0f);
		sprite_adust_suji_VR.SetRect(-150.0f - (Screen.width * 0.5f) * 0.5f , -301.0f , 300.0f , 300.0f);

		//ストライプ背景
		UISprite sprite_stripe_adjust_bg = obj_stripe_adjust_bg.transform.GetComponent<UISprite>();
		sprite_stripe_adjust_bg.SetRect(-320.0f - (Screen.width * 0.5f) * 0.5f, -384.0f, 640.0f , 768.0f);

		UISprite sprite_stripe_adjust_bg_VR = obj_stripe_adjust_bg_VR.transform.GetComponent<UISprite>();
		sprite_stripe_adjust_bg_VR.SetRect(-320.0f + (Screen.width * 0.5f) * 0.5f, -384.0f, 640.0f , 768.0f);
		
		// Not awaited, so the stripe slide and the countdown run during the fade-in.
		StartCoroutine( script_screen_fade.FadeIn() );

		// scroll_x is the stripes' remaining offset: 200 at the start, shrinking by 300 per second
		// and clamped at 0, so they settle after about 0.67 s; "num5" shows for the first 2 of the
		// 6 seconds.
		float scroll_x = 200.0f;
		time = 6.0f;

		while(true){

			// The lower stripe starts 200 below its rest at y -383..-281 and rises; the upper one
			// starts 200 above its rest at 281..383 and falls.
			rect_title_stripe.SetRect(-640.0f  , -383.0f - scroll_x , 1280.0f , 102.0f);
			rect_title_stripe_2.SetRect(-640.0f  , 281.0f + scroll_x , 1280.0f , 102.0f);

			scroll_x -= Time.deltaTime * 300.0f;
			if(scroll_x < 0.0f){
				scroll_x = 0.0f;
			}

			obj_title_stripe.SetActive(true);
			obj_title_stripe_2.SetActive(true);

			time-=Time.deltaTime;

			sprite_adust_suji = obj_sprite_adust_suji.transform.GetComponent<UISprite>();
			obj_sprite_adust_suji.SetActive(true);

			// The checks are cumulative and run in order, so the last true one wins: at time 2.5
			// both the 4 and 3 checks pass, leaving num3 showing.
			if(time <= 4.0f){
				sprite_adust_suji.spriteName = "num4";
				sprite_adust_suji_VR.spriteName = "num4";
				if(time_once_flg_4 == false){time_once_flg_4 = true;script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_COUNT_DOWN);}
			}
			if(time <= 3.0f){
				sprite_adust_suji.spriteName = "num3";
				sprite_adust_suji_VR.spriteName = "num3";
				if(time_once_flg_3 == false){time_once_flg_3 = true;script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_COUNT_DOWN);}
			}
			if(time <= 2.0f){
				sprite_adust_suji.spriteName = "num2";
				sprite_adust_suji_VR.spriteName = "num2";
				if(time_once_flg_2 == false){time_once_flg_2 = true;script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_COUNT_DOWN);}
			}
			if(time <= 1.0f){
				sprite_adust_suji.spriteName = "num1";
				sprite_adust_suji_VR.spriteName = "num1";
				if(time_once_flg_1 == false){time_once_flg_1 = true;script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_COUNT_DOWN);}
			}
			// A frame with time exactly 0 is rare; usually the frame that crosses zero sets num0,
			// plays the go sound and leaves the loop in the same pass.
			if(time <= 0.0f){
				sprite_adust_suji.spriteName = "num0";
				sprite_adust_suji_VR.spriteName = "num0";
				// Reaching zero plays the go sound instead of the countdown sound.
				if(time_once_flg_0 == false){time_once_flg_0 = true;script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_COUNT_GO);}
			}

			if(time < 0.0f){
				break;
			}
			
			yield return 0;
		}

		yield return StartCoroutine( script_screen_fade.FadeOut() );

		// On later calls the intro fields still hold objects destroyed on the first call; Unity's
		// overloaded null comparison reports destroyed objects as null, so they are skipped.
		if(obj_line != null){
			Destroy(obj_line);
		}
		if(obj_setumei != null){
			Destroy(obj_setumei);
		}
		if(obj_setumei_card != null){
			Destroy(obj_setumei_card);
		}
		if(obj_sprite_white_bg != null){
			Destroy(obj_sprite_white_bg);
		}

		if(obj_sprite_adust_suji != null){
			Destroy(obj_sprite_adust_suji);
		}
		if(obj_sprite_adust_suji_VR != null){
			Destroy(obj_sprite_adust_suji_VR);
		}
		if(obj_stripe_adjust_bg != null){
			Destroy(obj_stripe_adjust_bg);
		}
		if(obj_stripe_adjust_bg_VR != null){
			Destroy(obj_stripe_adjust_bg_VR);
		}
		if(obj_title_stripe != null){
			Destroy(obj_title_stripe);
		}
		if(obj_title_stripe_2 != null){
			Destroy(obj_title_stripe_2);
		}

		// Destroy takes effect at the end of the frame, so these objects still exist and can be
		// deactivated here.
		obj_stripe_adjust_bg.SetActive(false);
		obj_title_stripe.SetActive(false);
		obj_title_stripe_2.SetActive(false);
		obj_sprite_adust_suji.SetActive(false);

		// The headset path hands over to the same GAME mode as the normal path.
		script_main.GameModeSet((int)Main.GAME_MODE.GAME );

	}

}
