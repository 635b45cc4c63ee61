/*
 * Runs the title screen as a coroutine and then picks the next game mode. Awake finds the title UI
 * under "/UI Root" and collaborators on the main camera and on named scene objects. Calc resets
 * state, fades in and plays title music. Each frame it then toggles the banner and ads on a 10 s
 * timer, bounces the title message down, eases the car and two mirrored start sprites into place,
 * and pulses the start buttons. It also polls the compass. The loop ends when title_loop_end_flg
 * is set externally or the compass triggers. Calc then fades out, hides the UI, configures
 * GameModeGame, and switches Main to ADJUST or GAME.
 */
using UnityEngine;
using System.Collections;

public class GameModeTitle : MonoBehaviour
{
	private Main script_main;

	private AudioSeSystem script_audio_se_system;

	private ScreenFade script_screen_fade;

	private GameModeGame script_game;

	private GameModeGame_UiSpeed script_UiSpeed;

	private GameModeGame_CountDown script_count_down;

	private GameModeGame_GameOver script_game_over;
	
	private GameModeGame_AudioBgm script_audio_bgm;
	
	private Math script_math;

	private GameObject uiCamera;

	private GameObject obj_title;

	/// <summary>
	/// Public so another component can end the title loop; Calc clears it on entry.
	/// </summary>
	public bool title_loop_end_flg;

	/// <summary>
	/// Latches a compass trigger seen during the loop; a set flag forces the headset camera path at
	/// the end.
	/// </summary>
	private bool compass_flg;

	private GameObject obj_ui_root;



	private GameObject obj_title_bg;

	private GameObject obj_fade_plate;

	private GameObject obj_time;

	private GameObject obj_score;

	private GameObject obj_title_msg;

	private GameObject obj_button_banner;

	private GameObject obj_title_stripe;

	private GameObject obj_title_car;

	private GameObject obj_title_start_1;

	private GameObject obj_title_start_2;

	private GameObject obj_button_title_start_1;

	private GameObject obj_button_title_start_2;

	/// <summary>
	/// 0 while the title message bounces; becomes 1 once the bounce settles, which freezes the
	/// message at y 210.
	/// </summary>
	private int progress_id;

	private float ball_power;

	private float ball_pos_y;

	/// <summary>
	/// Upward speed given at each landing; it rises by 40 per landing until it reaches zero.
	/// </summary>
	private float ball_power_max; 

	/// <summary>
	/// Cleared by Calc and set from outside; only the right flag is read, to choose the headset
	/// camera path.
	/// </summary>
	public bool button_push_start_l_flg;

	public bool button_push_start_r_flg;

	private void Awake()
	{

		// Every UI object is looked up by name under /UI Root; a missing child makes FindChild
		// return null and the .gameObject access throw.
		obj_ui_root = transform.Find ("/UI Root").gameObject;

		script_math = Camera.mainCamera.GetComponent<Math>();

		script_screen_fade = Camera.mainCamera.GetComponent<ScreenFade>();

		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame> ();

		script_count_down = Camera.mainCamera.GetComponent<GameModeGame_CountDown> ();

		script_game_over = Camera.mainCamera.GetComponent<GameModeGame_GameOver> ();
		
		script_UiSpeed = Camera.mainCamera.GetComponent<GameModeGame_UiSpeed> ();
		
		uiCamera = GameObject.Find("UICamera");
		
		script_main = Camera.mainCamera.GetComponent<Main>();

		script_audio_se_system = GameObject.Find ("AudioSeSystem").GetComponent<AudioSeSystem>();

		script_audio_bgm = GameObject.Find ("AudioBgm").GetComponent<GameModeGame_AudioBgm>();

		obj_title_bg = obj_ui_root.transform.FindChild("ButtonTitle").gameObject;

		obj_fade_plate = obj_ui_root.transform.FindChild("SpriteFade").gameObject;

		obj_time = obj_ui_root.transform.FindChild("SpriteTime").gameObject;

		obj_score = obj_ui_root.transform.FindChild("SpriteScore").gameObject;

		obj_title_msg = obj_ui_root.transform.FindChild("SpriteTitleMsg").gameObject;

		obj_button_banner = obj_ui_root.transform.FindChild("ButtonBanner").gameObject;

		obj_title_stripe = obj_ui_root.transform.FindChild("SpriteTitleStripe").gameObject;

		obj_title_car = obj_ui_root.transform.FindChild("SpriteTitleCar").gameObject;

		obj_title_start_1 = obj_ui_root.transform.FindChild("SpriteTitleStart_1").gameObject;

		obj_title_start_2 = obj_ui_root.transform.FindChild("SpriteTitleStart_2").gameObject;

		obj_button_title_start_1 = obj_ui_root.transform.FindChild("ButtonTitleStart_1").gameObject;

		obj_button_title_start_2 = obj_ui_root.transform.FindChild("ButtonTitleStart_2").gameObject;

		obj_button_title_start_1.SetActive( false );

		obj_button_title_start_2.SetActive( false );

		obj_title_msg.SetActive( false );

		obj_button_banner.SetActive( true );

		obj_title_stripe.SetActive( true );

	}

	public IEnumerator Calc(){

		// The bounce below adds a fixed amount per frame, so its height depends on frame rate; 60
		// fps is requested here.
		Application.targetFrameRate = 60;

		float banner_time = 0.0f;

		progress_id = 0;
		ball_power = 0.0f;
		ball_pos_y = 600.0f;
		ball_power_max = -90.0f;

		obj_title_bg.SetActive( true );

		obj_time.SetActive( false );

		obj_score.SetActive( false );

		title_loop_end_flg = false;

		compass_flg = false;

		Camera.mainCamera.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 0.0f);

		script_UiSpeed.SpeedOn( false );

		// Not awaited, so the title animations start under the fade-in.
		StartCoroutine( script_screen_fade.FadeIn() );

		obj_button_banner.SetActive( true );

		obj_title_stripe.SetActive( true );

		obj_title_car.SetActive( false );

		obj_title_start_1.SetActive( false );

		obj_title_start_2.SetActive( false );

		obj_button_title_start_1.SetActive( false );

		obj_button_title_start_2.SetActive( false );

		float car_x = -800.0f;

		float start_x = -800.0f;

		float wait_time = 0.0f;
		
		float sin_rot = 0.0f;

		float pulse_scale = 0.0f;
		
		button_push_start_l_flg = false;
		button_push_start_r_flg = false;

		script_audio_bgm.PlayBgm( (int)GameModeGame_AudioBgm.BGM_ID.TITLE_LOOP );

		GameObject obj_banner = obj_ui_root.transform.FindChild("ButtonBanner").gameObject;
		
		//ベスト広告の位置調整
		obj_banner.transform.position = new Vector3(0.0f ,(-(Screen.height * 0.5f) + 50.0f) * obj_ui_root.transform.localScale.y  ,0.0f );

		while(true){

			// The timer stops growing at 1000; only the 10 s threshold below is read.
			if(banner_time < 1000.0f){
				banner_time += Time.deltaTime;
			}

			// For the first 10 s the banner shows and ads are off; after that, every frame hides
			// the banner and enables ads.
			if(10.0f <= banner_time){
				
				obj_banner.SetActive(false);
				
				AdvertisementHandler.EnableAds();
				
			}else{
				
				obj_banner.SetActive(true);
				
				AdvertisementHandler.DisableAds();
				
			}

			// Must run every frame, because it compares against the previous frame's reading.
			CompassCalc();

			if(progress_id == 0){
				// Power gains 6.5 per frame and moves the message down by power × 8 × deltaTime.
				// Each landing at 210 sets power to ball_power_max: -90, then -50, then -10. The
				// third landing pushes the maximum to 30, clamped to 0, which ends the bounce with
				// the message resting at 210.
				ball_power += 6.5f;//速度の符号
				ball_pos_y -= ball_power * 2.0f * (Time.deltaTime * 4);
				if(ball_pos_y < 210){
					ball_pos_y = 210;
					ball_power = ball_power_max; //速度の大きさ
					ball_power_max += 40.0f;//速度の減り具合
					if(ball_power_max > 0){
						ball_power_max = 0.0f;
						progress_id++;
					}
				}
			}

			UIRect tmp_local_rect_title_msg = obj_title_msg.transform.GetComponent<UIRect>();

			// The 320-high message sits 160 below ball_pos_y; resting at 210 it covers y 50..370.
			tmp_local_rect_title_msg.SetRect(-640.0f  , -160.0f + ball_pos_y , 1280.0f , 320.0f);

			obj_title_msg.SetActive( true );

			UIRect tmp_local_rect_title_car = obj_title_car.transform.GetComponent<UIRect>();
			tmp_local_rect_title_car.SetRect(-290.0f + car_x  , -345.0f , 580.0f , 430.0f);
			// Eases the car's centre from -800 toward 0.
			car_x = CalcTraceIdast1dDeltaTimeCalc(car_x , 0.0f , 4.5f);
			obj_title_car.SetActive( true );

			// The start sprites wait until 1 s after the loop starts.
			if(1.0f < wait_time ){

				UIRect tmp_local_rect_title_start_1 = obj_title_start_1.transform.GetComponent<UIRect>();
				UIRect tmp_local_rect_title_start_2 = obj_title_start_2.transform.GetComponent<UIRect>();

				tmp_local_rect_title_start_1.SetRect(-150.0f + start_x  , -314.0f , 300.0f , 280.0f);
				// Mirrored about x 0: start_1 centres on start_x and start_2 on -start_x, ending
				// at -430 and 430.
				tmp_local_rect_title_start_2.SetRect(-150.0f - start_x  , -314.0f , 300.0f , 280.0f);

				start_x = CalcTraceIdast1dDeltaTimeCalc(start_x , -430.0f , 4.5f);

				obj_title_start_1.SetActive( true );
				obj_title_start_2.SetActive( true );

				// The buttons appear once start_x is within 2 of its -430 target; from -800, at a
				// fraction of 0.075 per frame at 60 fps, that takes about 67 frames.
				if(start_x > -432.0f){
					obj_button_title_start_1.SetActive( true );
					obj_button_title_start_2.SetActive( true );

					// sin_rot advances 180 per second; the lookup result is added to 1 as a
					// uniform scale on both buttons and both sprites.
					pulse_scale = script_math.CalcSinTblGet(0.0f , (0.05f + 0.015f) , sin_rot );
					sin_rot += Time.deltaTime * 180.0f;

					obj_button_title_start_1.transform.localScale = new Vector3( 1.0f + pulse_scale , 1.0f + pulse_scale , 1.0f + pulse_scale );
					obj_button_title_start_2.transform.localScale = new Vector3( 1.0f + pulse_scale , 1.0f + pulse_scale , 1.0f + pulse_scale );

					obj_title_start_1.transform.localScale = new Vector3( 1.0f + pulse_scale , 1.0f + pulse_scale , 1.0f + pulse_scale );
					obj_title_start_2.transform.localScale = new Vector3( 1.0f + pulse_scale , 1.0f + pulse_scale , 1.0f + pulse_scale );
				}

			}
			
			wait_time += Time.deltaTime;

			// The compass trigger lasts one frame, so it is latched here.
			if(CompassFlgGet()){
				compass_flg = true;
			}

			// Stops the music and plays the push sound, then waits for the full fade-out before
			// hiding the title background and unloading assets.
			if(title_loop_end_flg || compass_flg ){

				script_audio_bgm.StopGameBgm();
				script_audio_se_system.PlaySystemSe((int)AudioSeSystem.SE_SYSTEM_ID.SYS_TITLE_PUSH_BUTTON);

				yield return StartCoroutine( script_screen_fade.FadeOut() );

				obj_title_bg.SetActive( false );
				
				Resources.UnloadUnusedAssets();

				break;
			}

			yield return 0;
		}

		// Ads are switched off again, whatever the banner timer reached.
		AdvertisementHandler.DisableAds();

		obj_button_title_start_1.SetActive( false );

		obj_button_title_start_2.SetActive( false );

		obj_title_msg.SetActive( false );

		obj_button_banner.SetActive( false );

		obj_title_stripe.SetActive( false );

		obj_title_car.SetActive( false );

		obj_title_start_1.SetActive( false );

		obj_title_start_2.SetActive( false );

		// The stage is always set to 1 before leaving.
		script_game.stage_select_id = 1;

		// The right start button or a magnet flick selects the headset camera path (ADJUST);
		// anything else takes GAME.
		if(button_push_start_r_flg){
			script_game.dive_camera_use_flg = true;
		}else{
			script_game.dive_camera_use_flg = false;
		}

		if(compass_flg){
			script_game.dive_camera_use_flg = true;
		}

		if(script_game.dive_camera_use_flg){
			script_main.GameModeSet( (int)Main.GAME_MODE.ADJUST );
		}else{
			script_main.GameModeSet( (int)Main.GAME_MODE.GAME );
		}

	}

	/// <summary>
	/// Raises local_compass_flg for one frame only: the frame when |x| of the raw compass vector
	/// rises from below 310 to 310 or more. Staying high does not retrigger. prev starts as the
	/// zero vector, so a first reading already at 310 triggers.
	/// </summary>
	void CompassCalc(){
		
		Input.compass.enabled = true;
		
		Vector3 rawData = Input.compass.rawVector;
		
		local_compass_flg = false;

		int mk_max = 310;

		if((Mathf.Abs(prev.x) < mk_max) && (Mathf.Abs(rawData.x) >= mk_max)){
			local_compass_flg = true;
		}
		
		prev = rawData;
	}

	Vector3 prev;

	bool local_compass_flg;
	
	int cou;

	bool CompassFlgGet(){
		return local_compass_flg;
	}
	
	/// <summary>
	/// Moves v a fraction deltaTime × speed of the remaining distance toward terget_v, so it slows
	/// as it nears and does not land exactly on it. At 60 fps and speed 4.5 the fraction is 0.075,
	/// so -800 toward 0 gives -740. A frame longer than 1/speed seconds overshoots the target.
	/// </summary>
	private float CalcTraceIdast1dDeltaTimeCalc(float v , float terget_v , float speed ) {
		float scale = Time.deltaTime * speed;
		float tmp_v = v - ( (v - terget_v) * scale);
		return tmp_v;
	}
}
