/*
 * Animates the READY / GO countdown as a six-stage state machine stepped once per frame by
 * CountDown_Coroutine. READY drops and bounces, pauses, collapses, then GO shrinks into place,
 * holds and is hidden. Reaching full GO size raises the flag CountDownDispEndFlg reports and
 * starts the game loop BGM. When GameModeGame's dive_camera_use_flg is set, a VR copy of each
 * sprite is laid out beside the first.
 */
using UnityEngine;
using System.Collections;

/*
GameModeGame_CountDown()
Awake()
CountDownInit()
CountDownDispEndFlg()
CountDown_Coroutine()
*/

public class GameModeGame_CountDown : MonoBehaviour {

    /// <summary>
    /// Starting values only; CountDownInit overwrites both before every run.
    /// </summary>
    private float ball_pos_y = 600f;
    private float ball_power_max = -90f;

	private GameModeGame script_game;
    private GameModeGame_AudioBgm script_audio_bgm;

	private GameObject obj_ui_root;
    private GameObject obj_count_down_ready,obj_count_down_go, obj_count_down_ready_VR, obj_count_down_go_VR;

    /// <summary>
    /// Coroutine stage: 0 drop and bounce, 1 pause, 2 READY collapse, 3 GO shrink, 4 GO hold, 5
    /// hide and finish.
    /// </summary>
    private int progress_id;
    private float ball_power;
    private float ready_wait_time;
    private float go_wait_time;
    private bool count_down_disp_end_flg;

    public GameModeGame_CountDown(){
    }

	/// <summary>
	/// Finds the four sprites by fixed names under /UI Root and hides them; a missing name throws
	/// here.
	/// </summary>
	void Awake () {
        script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
        script_audio_bgm = GameObject.Find("AudioBgm").GetComponent<GameModeGame_AudioBgm>();

		obj_ui_root = transform.Find("/UI Root").gameObject;
		obj_count_down_ready = obj_ui_root.transform.FindChild("SpriteCountDownReady").gameObject;
		obj_count_down_go = obj_ui_root.transform.FindChild("SpriteCountDownGo").gameObject;
		
        obj_count_down_ready_VR = obj_ui_root.transform.FindChild("SpriteCountDownReady_VR").gameObject;
        obj_count_down_go_VR = obj_ui_root.transform.FindChild("SpriteCountDownGo_VR").gameObject;

        obj_count_down_ready.SetActive(false);
		obj_count_down_go.SetActive(false);
		
        obj_count_down_ready_VR.SetActive(false);
        obj_count_down_go_VR.SetActive(false);
	}

	/// <summary>
	/// ball_pos_y restarts at 500 here, not at the field initialiser's 600. ball_power_max must be
	/// negative for the bounces to shrink toward zero.
	/// </summary>
	public void CountDownInit(){
		progress_id = 0;
		ball_power = 0;
        ball_pos_y = 500f;
        ball_power_max = -90f;

		ready_wait_time = 0;
		go_wait_time = 0;
		count_down_disp_end_flg = false;
	}

    public bool CountDownDispEndFlg()
    {
        return this.count_down_disp_end_flg;
    }

    public IEnumerator CountDown_Coroutine()
    {
        // Resetting first lets a later run start from the top with fresh bounce values and a
        // cleared flag.
        CountDownInit();

        obj_count_down_ready.SetActive(true);

		//VR
        if (script_game.dive_camera_use_flg == true)
		{
            obj_count_down_ready_VR.SetActive(true);
        }

        UIRect tmp_local_rect_ready = obj_count_down_ready.transform.GetComponent<UIRect>();
        UIRect tmp_local_rect_go = obj_count_down_go.transform.GetComponent<UIRect>();
        
		UIRect tmp_local_rect_ready_VR = obj_count_down_ready_VR.transform.GetComponent<UIRect>();
        UIRect tmp_local_rect_go_VR = obj_count_down_go_VR.transform.GetComponent<UIRect>();
        
        float tmp_ready_scale_x = 1f;
        float tmp_go_scale = 1.6f;

        this.count_down_disp_end_flg = false;

        while (true)
        {
            if (progress_id == 0)
            {
				//↓
                ball_power = ball_power + 6.5f;
                // ball_power grows by 6.5 every frame and moves the sprite down by ball_power × 8
                // × deltaTime; a negative ball_power moves it up.
                ball_pos_y = ball_pos_y - ball_power * 2f * (Time.deltaTime * 4f);

                // Each landing at -40 relaunches with ball_power_max, which then rises by 40: -90,
                // then -50, then -10; on that third landing the max becomes 30, passes 0, and the
                // sprite rests at -40.
                if (ball_pos_y < -40f)
                {
                    ball_pos_y = -40f;
                    ball_power = ball_power_max;
                    ball_power_max = ball_power_max + 40f;

                    if (ball_power_max > 0f)
                    {
                        ball_power_max = 0f;
                        progress_id = progress_id + 1;
                    }
                }
            }
            else if (progress_id == 1)
            {
                ready_wait_time = ready_wait_time + Time.deltaTime;
                if (ready_wait_time > 0.5f)
                {
                    progress_id = progress_id + 1;
                }
            }
            else if (progress_id == 2)
            {
				//READY → 横縮小
                tmp_ready_scale_x = tmp_ready_scale_x - Time.deltaTime * 400f;

                if (tmp_ready_scale_x < 0.01f)
                {
                    tmp_ready_scale_x = 0.01f;

                    obj_count_down_ready.SetActive(false);
                    obj_count_down_ready_VR.SetActive(false);
                    progress_id = progress_id + 1;
                }
            }
            else if (progress_id == 3)
            {
				//GO → 拡大
                obj_count_down_go.SetActive(true);

                if (script_game.dive_camera_use_flg == true)
                {
                    obj_count_down_go_VR.SetActive(true);
                }

                // GO shrinks from 1.6 to 1 at 3 per second, about 0.2 s.
                tmp_go_scale = tmp_go_scale - Time.deltaTime * 3f;

                if (tmp_go_scale < 1f)
                {
                    tmp_go_scale = 1f;

                    progress_id = progress_id + 1;

                    // Raised before the one-second GO hold, so a caller polling
                    // CountDownDispEndFlg can start play while GO is still shown.
                    this.count_down_disp_end_flg = true;

					//bgm
                    script_audio_bgm.PlayBgm((int)GameModeGame_AudioBgm.BGM_ID.GAME_LOOP);
                }
            }
            else if (progress_id == 4)
            {
                go_wait_time = go_wait_time + Time.deltaTime;
                if (go_wait_time > 1f)
                {
                    progress_id = progress_id + 1;
                }
            }
            else if (progress_id == 5)
            {
                obj_count_down_go.SetActive(false);
                obj_count_down_go_VR.SetActive(false);
                break;
            }


            //ready-----

			//スマホ
            if (script_game.dive_camera_use_flg == false)
            {
                // x moves right by half the lost width to keep READY centred: at scale 0.5, x =
                // -149.5 + 74.75 = -74.75 with width 149.5.
                tmp_local_rect_ready.SetRect(-149.5f + 299f * (1f - tmp_ready_scale_x) *0.5f, ball_pos_y, 299f * tmp_ready_scale_x, 86f);
            }
			//VR
			else
            {
                // In VR the two copies sit a quarter of Screen.width right and left of centre.
                tmp_local_rect_ready.SetRect(-149.5f + 299f * (1f - tmp_ready_scale_x) * 0.5f + Screen.width * 0.5f * 0.5f, ball_pos_y, 299f * tmp_ready_scale_x, 86f);
                tmp_local_rect_ready_VR.SetRect(-149.5f + 299f * (1f - tmp_ready_scale_x) * 0.5f - Screen.width * 0.5f * 0.5f, ball_pos_y, 299f * tmp_ready_scale_x, 86f);
            }


            //go------
            if (script_game.dive_camera_use_flg == false)
            {
                // All four values scale together about the centre; at 1.6 the rect is -107.2,
                // -71.2, 214.4 by 142.4.
                tmp_local_rect_go.SetRect(-67f * tmp_go_scale, -44.5f * tmp_go_scale, 134f * tmp_go_scale, 89f * tmp_go_scale);
            }
            else
            {
                tmp_local_rect_go.SetRect(-67f * tmp_go_scale + Screen.width * 0.5f * 0.5f, -44.5f * tmp_go_scale, 134f * tmp_go_scale, 89f * tmp_go_scale);
                tmp_local_rect_go_VR.SetRect(-67f * tmp_go_scale - Screen.width * 0.5f * 0.5f, -44.5f * tmp_go_scale, 134f * tmp_go_scale, 89f * tmp_go_scale);
            }

            // Resumes next frame, so every stage step uses that frame's deltaTime.
            yield return 0;
        }
    }
}
