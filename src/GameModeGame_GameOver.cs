/*
 * Shows the GAME OVER sprite with the same drop-and-bounce as the countdown, starting the game
 * over BGM as it begins. After a one-second pause the coroutine collapses the sprite, hides it,
 * sets the flag GameOverDispEndFlg reports and exits. A VR copy is shown and laid out beside it
 * when GameModeGame's dive_camera_use_flg is set.
 */
using UnityEngine;
using System.Collections;

/*
GameModeGame_GameOver()
Awake()
GameOverInit()
GameOverDispEndFlg()
GameOver_Coroutine()
*/

public class GameModeGame_GameOver : MonoBehaviour {

    /// <summary>
    /// Starting values only; GameOverInit resets both.
    /// </summary>
    private float ball_pos_y = 600f;
    private float ball_power_max = -90f;

	private GameModeGame script_game;
	private GameObject obj_ui_root;
    private GameObject obj_game_over, obj_game_over_VR;

    private GameModeGame_AudioBgm script_audio_bgm;

    private int progress_id;
    private float ball_power;
    private float game_over_wait_time;
    private bool game_over_disp_end_flg;

    public GameModeGame_GameOver(){
    }

	void Awake () {
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
        script_audio_bgm = GameObject.Find("AudioBgm").GetComponent<GameModeGame_AudioBgm>();

		// Fixed names under /UI Root; a missing one throws here.
		obj_ui_root = transform.Find("/UI Root").gameObject;
		obj_game_over = obj_ui_root.transform.FindChild("SpriteGameOver").gameObject;

        obj_game_over_VR = obj_ui_root.transform.FindChild("SpriteGameOver_VR").gameObject;

		obj_game_over.SetActive(false);
		
        obj_game_over_VR.SetActive(false);
	}

	void GameOverInit(){
		progress_id = 0;
		ball_power = 0;
        ball_pos_y = 500f;
        ball_power_max = -90f;

		game_over_wait_time = 0;
	}

    public bool GameOverDispEndFlg()
    {
        return this.game_over_disp_end_flg;
    }

    public IEnumerator GameOver_Coroutine()
    {
        GameOverInit();

        obj_game_over.SetActive(true);

        if (script_game.dive_camera_use_flg == true)
        {
            obj_game_over_VR.SetActive(true);
        }

        UIRect tmp_local_rect_game_over = obj_game_over.transform.GetComponent<UIRect>();
        UIRect tmp_local_rect_game_over_VR = obj_game_over_VR.transform.GetComponent<UIRect>();
        float tmp_game_over_scale_x = 1f;

        // Cleared here rather than in GameOverInit, so it reads false for the whole animation.
        this.game_over_disp_end_flg = false;

        // The BGM switches as the animation starts, not when it ends.
        script_audio_bgm.PlayBgm((int)GameModeGame_AudioBgm.BGM_ID.GAME_OVER_LOOP);

        while (true)
        {
            if (progress_id == 0)
            {
				//↓
                ball_power = ball_power + 6.5f;
                ball_pos_y = ball_pos_y - ball_power * 2f * (Time.deltaTime * 4f);

                // The floor is -20 here against -40 in the countdown; bounces relaunch at -90,
                // then -50, and on the third landing the max passes 0 and the sprite rests at -20.
                if (ball_pos_y < -20f)
                {
                    ball_pos_y = -20f;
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
                game_over_wait_time = game_over_wait_time + Time.deltaTime;
                if (game_over_wait_time > 1f)
                {
                    progress_id = progress_id + 1;
                }
            }
            else if (progress_id == 2)
            {
				//GAME OVER → 横縮小
                tmp_game_over_scale_x = tmp_game_over_scale_x - Time.deltaTime * 4f;

                if (tmp_game_over_scale_x < 0.01f)
                {
                    tmp_game_over_scale_x = 0.01f;

                    obj_game_over.SetActive(false);

                    obj_game_over_VR.SetActive(false);

                    progress_id = progress_id + 1;

                    this.game_over_disp_end_flg = true;

					// Breaking here skips the layout below for this frame; both sprites are
					// already hidden.
					break;
                }
            }


            //game over-----

			//スマホ
            if (script_game.dive_camera_use_flg == false)
            {
                // Centred collapse: at scale 0.5, x = -217 + 108.5 = -108.5 with width 217.
                tmp_local_rect_game_over.SetRect(-217f + 434f * (1f - tmp_game_over_scale_x) * 0.5f, ball_pos_y, 434f * tmp_game_over_scale_x, 69f);
            }
			//VR
			else
            {
                // VR copies sit a quarter of Screen.width right and left of centre.
                tmp_local_rect_game_over.SetRect(-217f + 434f * (1f - tmp_game_over_scale_x) * 0.5f + Screen.width * 0.5f * 0.5f, ball_pos_y, 434f * tmp_game_over_scale_x, 69f);
                tmp_local_rect_game_over_VR.SetRect(-217f + 434f * (1f - tmp_game_over_scale_x) * 0.5f - Screen.width * 0.5f * 0.5f, ball_pos_y, 434f * tmp_game_over_scale_x, 69f);
            }

            yield return 0;
        }
    }
}
