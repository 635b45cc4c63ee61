/*
 * Counts down from time_max seconds and shows the value as a label plus tens and units digit
 * sprites, with a second copy used in dive camera mode, just as the score display does. TimeInit
 * must run before Time_Coroutine, because it loads time_float and clears the time-over flag that
 * TimeOverFlgGet reports. Time_Coroutine lowers time_float each frame and redraws the digits from
 * its truncated value. It stops at zero, or once the game script's retire_time passes 1.5. TimeOn
 * slides the panel in or out and shows or hides it.
 */
using UnityEngine;
using System.Collections;

public class GameModeGame_Time : MonoBehaviour {
	
	GameModeGame script_game;
	
	GameObject obj_ui_root;
	
	GameObject obj_time;
	GameObject obj_time_suji_x0;
	GameObject obj_time_suji_0x;
	
	GameObject obj_time_VR;
	GameObject obj_time_suji_x0_VR;
	GameObject obj_time_suji_0x_VR;
	
	int progress_id;
	float ball_power;

	void Awake () 
	{
		
		// Needs ScriptGame and a UI Root holding all six children; a missing one makes its lookup
		// throw.
		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame>();
		
		obj_ui_root = transform.Find ("/UI Root").gameObject;
		
		obj_time = obj_ui_root.transform.FindChild ("SpriteTime").gameObject;
		obj_time_suji_x0 = obj_ui_root.transform.FindChild ("SpriteTimeSuji_x0").gameObject;
		obj_time_suji_0x = obj_ui_root.transform.FindChild ("SpriteTimeSuji_0x").gameObject;
		
		obj_time_VR = obj_ui_root.transform.FindChild ("SpriteTime_VR").gameObject;
		obj_time_suji_x0_VR = obj_ui_root.transform.FindChild ("SpriteTimeSuji_x0_VR").gameObject;
		obj_time_suji_0x_VR = obj_ui_root.transform.FindChild ("SpriteTimeSuji_0x_VR").gameObject;
		
		sprite_num_x0 = obj_time_suji_x0.transform.GetComponent<UISprite>();
		sprite_num_0x = obj_time_suji_0x.transform.GetComponent<UISprite>();
		
		sprite_num_x0_VR = obj_time_suji_x0_VR.transform.GetComponent<UISprite>();
		sprite_num_0x_VR = obj_time_suji_0x_VR.transform.GetComponent<UISprite>();
		
		// time_float is still 0 here, so both sets start as 00. sprite_num_0x takes the tens and
		// sprite_num_x0 the units, because get_keta 1 is the leftmost of max_keta 2 places.
		NumCh ( KetaGet(2,2, (int)time_float) , sprite_num_x0 );
		NumCh ( KetaGet(2,1, (int)time_float) , sprite_num_0x );
		
		NumCh ( KetaGet(2,2, (int)time_float) , sprite_num_x0_VR );
		NumCh ( KetaGet(2,1, (int)time_float) , sprite_num_0x_VR );
		
		obj_time.SetActive (false);
		obj_time_suji_x0.SetActive (false);
		obj_time_suji_0x.SetActive (false);
		
		obj_time_VR.SetActive (false);
		obj_time_suji_x0_VR.SetActive (false);
		obj_time_suji_0x_VR.SetActive (false);
	}

	float ball_pos_y = 600;	
	
	float time_max = 52;
	
	/// <summary>
	/// Without this call time_float stays 0, so Time_Coroutine's first step drops below zero and
	/// reports time over at once.
	/// </summary>
	public void TimeInit ()
	{
		time_float = time_max;
		time_over_flg = false;
	}

	bool time_over_flg = false;
	
	public bool TimeOverFlgGet ()
	{
		return time_over_flg;
	}
	
	float time_float;
	
	UISprite sprite_num_x0;
	UISprite sprite_num_0x;
	
	UISprite sprite_num_x0_VR;
	UISprite sprite_num_0x_VR;
	
	public IEnumerator Time_Coroutine ()
	{
		float tmp_ready_scale_x = 1.0f;
		float tmp_go_scale = 1.6f;
		
		sprite_num_x0 = obj_time_suji_x0.transform.GetComponent<UISprite>();
		sprite_num_0x = obj_time_suji_0x.transform.GetComponent<UISprite>();
		
		sprite_num_x0_VR = obj_time_suji_x0_VR.transform.GetComponent<UISprite>();
		sprite_num_0x_VR = obj_time_suji_0x_VR.transform.GetComponent<UISprite>();
		
		while (true)
		{
			// Counts down by frame time; the digits show the truncated value, so right after
			// TimeInit the first frame draws 51, not 52.
			time_float -= Time.deltaTime;
			
			// On crossing zero the value clamps to 0 and the loop ends before redrawing, so the
			// digits keep the last value drawn, which is 00 when the previous frame was under one
			// second.
			if (time_float < 0)
			{
				time_float = 0;
				time_over_flg = true;
				break;
			}
			
			NumCh ( KetaGet(2,2, (int)time_float) , sprite_num_x0 );
			NumCh ( KetaGet(2,1, (int)time_float) , sprite_num_0x );
			
			if (script_game.dive_camera_use_flg == true)
			{
			NumCh ( KetaGet(2,2, (int)time_float) , sprite_num_x0_VR );
			NumCh ( KetaGet(2,1, (int)time_float) , sprite_num_0x_VR );
			}
			
			if (time_over_flg == true)//時間0or死亡
			{
				break;
			}
			
			// Stops counting once the game script's retire_time goes past 1.5; time_over_flg then
			// stays false and time_float keeps its value.
			if (script_game.retire_time > 1.5f)
			{
				break;
			}
			yield return 0;
		}
	}
	
	void NumCh (int num , UISprite sprite)
	{
		if (num == 0)
		{
			sprite.spriteName = "num0";
		}
		if (num == 1)
		{
			sprite.spriteName = "num1";
		}
		if (num == 2)
		{
			sprite.spriteName = "num2";
		}
		if (num == 3)
		{
			sprite.spriteName = "num3";
		}
		if (num == 4)
		{
			sprite.spriteName = "num4";
		}
		if (num == 5)
		{
			sprite.spriteName = "num5";
		}
		if (num == 6)
		{
			sprite.spriteName = "num6";
		}
		if (num == 7)
		{
			sprite.spriteName = "num7";
		}
		if (num == 8)
		{
			sprite.spriteName = "num8";
		}
		if (num == 9)
		{
			sprite.spriteName = "num9";
		}
	}

	/// <summary>
	/// Same digit reader as the score display, but only max_keta 1 to 3 set f. With max_keta 2,
	/// get_keta 1 reads the tens and 2 the units, so 37 gives 3 and 7; a time of 100 or more drops
	/// its hundreds.
	/// </summary>
	int KetaGet (int max_keta , int get_keta ,int no2)	
	{
		int i;
		int f = 1;
		int ketaansi = 0;
		
		if (max_keta == 1){f = 1;}
		if (max_keta == 2){f = 10;}
		if (max_keta == 3){f = 100;}
		
		for (i=0; i<max_keta; i++)
		{
			ketaansi = (no2/f) % 10;
			f = f / 10;
			
			if (i == get_keta - 1){break;}
		}
		
		return ketaansi;
	}
	
	/// <summary>
	/// Starts at 200, the hidden position; TimeOn resets it on each call.
	/// </summary>
	float scroll_y = 200;
	
	/// <summary>
	/// Coroutine that slides the time panel in (flg true, from 200 down to rest) or out (flg false,
	/// from 0 up to 200, then hides all six objects), at 270 units per second.
	/// </summary>
	public IEnumerator TimeOn (bool flg)
	{
		float pos_hosei_y;
		
		if (script_game.dive_camera_use_flg == true)
		{
			pos_hosei_y = 50.0f;
		}
		else
		{
			pos_hosei_y = 0.0f;
		}
		
		if (flg == true)
		{
			scroll_y = 200;
		}
		else
		{
			scroll_y = 0;
		}
		
		UIRect rect_time = obj_time.transform.GetComponent<UIRect>();
		UIRect rect_time_suji_x0 = obj_time_suji_x0.transform.GetComponent<UIRect>();
		UIRect rect_time_suji_0x = obj_time_suji_0x.transform.GetComponent<UIRect>();
		
		UIRect rect_time_VR = obj_time_VR.transform.GetComponent<UIRect>();
		UIRect rect_time_suji_x0_VR = obj_time_suji_x0_VR.transform.GetComponent<UIRect>();
		UIRect rect_time_suji_0x_VR = obj_time_suji_0x_VR.transform.GetComponent<UIRect>();

		while (true)
		{
			if (flg == true)
			{
				scroll_y -= Time.deltaTime * 270;
				
				// Below zero the value snaps straight to rest, which ends the loop. Without dive
				// camera that is exactly 0. With dive camera rest is -50, so the last frame jumps:
				// at 60 fps a step from 2 reaches -2.5, snaps to -50, is drawn there, and the loop
				// ends.
				if (scroll_y < 0)
				{
					scroll_y = 0 - pos_hosei_y;
				}
			}
			else
			{
				scroll_y += Time.deltaTime * 270;
				
				if (scroll_y > 200)
				{
					scroll_y = 200;
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				// Only the rest offset depends on the mode. The label sits at x 300, the tens
				// digit at 450 and the units digit at 500, all at height 300 + scroll_y less half
				// of each size (265.5 = 300 - 34.5, 236 = 300 - 64).
				tmp_local_ngui_pos_x = 300;
				rect_time.SetRect ( -105.5f + tmp_local_ngui_pos_x , 265.5f + scroll_y,  211 , 69);//output
				{
					float tmp_right_space;
					// As in the score display, this puts the second set half a screen width left
					// of the first.
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_time_VR.SetRect ( -105.5f - tmp_right_space , 265.5f + scroll_y,  211 , 69);//output
				}
			}
				
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = 450;
				rect_time_suji_0x.SetRect (-64+tmp_local_ngui_pos_x , 236+scroll_y ,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_time_suji_0x_VR.SetRect (-64-tmp_right_space , 236+scroll_y,  128 , 128);//output
				}
			}			
				
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = 500;
				rect_time_suji_x0.SetRect (-64+tmp_local_ngui_pos_x , 236+scroll_y,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_time_suji_x0_VR.SetRect (-64-tmp_right_space , 236+scroll_y,  128 , 128);//output
				}
			}		
			
			
			if (flg == true)
			{
				obj_time.SetActive (true);
				obj_time_suji_x0.SetActive (true);
				obj_time_suji_0x.SetActive (true);
				
				if (script_game.dive_camera_use_flg == true)
				{
					obj_time_VR.SetActive (true);
					obj_time_suji_x0_VR.SetActive (true);
					obj_time_suji_0x_VR.SetActive (true);
				}
				
				if ( scroll_y <= 0 - pos_hosei_y )
				{
					break;
				}
				
			}
			else
			{
				// Hides all six, the second set included, once the panel reaches 200.
				if ( scroll_y >= 200 )
				{
					obj_time.SetActive (false);
					obj_time_suji_x0.SetActive (false);
					obj_time_suji_0x.SetActive (false);
					
					obj_time_VR.SetActive (false);
					obj_time_suji_x0_VR.SetActive (false);
					obj_time_suji_0x_VR.SetActive (false);
					break;
				}
			}
			yield return 0;
		}
		
	}
	
}
