/*
 * Shows a four-digit score as a label sprite plus four digit sprites under the scene's UI Root,
 * with a second copy of all five that is used when the game script's dive_camera_use_flg is on.
 * Awake looks up all ten objects, primes the digits to 0000 and hides everything. ScoreSet later
 * rewrites the digits by splitting the value with KetaGet, one call per place, and NumCh turns
 * each digit into a sprite name. The ScoreOn coroutine slides both sets into view or out of it and
 * toggles their visibility, moving the second set every frame but showing it only in dive camera
 * mode.
 */
using UnityEngine;
using System.Collections;

public class GameModeGame_Score : MonoBehaviour {
	
	/// <summary>
	/// Read for dive_camera_use_flg, which decides whether the second set is refreshed and shown,
	/// and where the panel sits.
	/// </summary>
	GameModeGame script_game;
	
	GameObject obj_ui_root;
	
	/// <summary>
	/// The suffix marks the place each digit object shows: 0xxx is thousands and xxx0 is units,
	/// matching get_keta 1 to 4 in KetaGet.
	/// </summary>
	GameObject obj_score;
	GameObject obj_score_suji_xxx0;
	GameObject obj_score_suji_xx0x;
	GameObject obj_score_suji_x0xx;
	GameObject obj_score_suji_0xxx;
	
	/// <summary>
	/// Second copy of the label and digits; ScoreOn places it half a screen width left of the first
	/// set.
	/// </summary>
	GameObject obj_score_VR;
	GameObject obj_score_suji_xxx0_VR;
	GameObject obj_score_suji_xx0x_VR;
	GameObject obj_score_suji_x0xx_VR;
	GameObject obj_score_suji_0xxx_VR;
	
	
	int progress_id;
	float ball_power;
	/// <summary>
	/// score is not assigned anywhere in this class, so Awake renders its default of 0 as 0000.
	/// </summary>
	int score;
	
	void Awake () 
	{
		// Awake needs an object named ScriptGame carrying GameModeGame and a root object named UI
		// Root holding all ten children; if any is missing, its lookup throws before the rest is
		// set up.
		script_game = GameObject.Find ("ScriptGame").GetComponent<GameModeGame>();
		
		obj_ui_root = transform.Find ("/UI Root").gameObject;
		
		obj_score = obj_ui_root.transform.FindChild ("SpriteScore").gameObject;
		obj_score_suji_xxx0 = obj_ui_root.transform.FindChild ("SpriteScoreSuji_xxx0").gameObject;
		obj_score_suji_xx0x = obj_ui_root.transform.FindChild ("SpriteScoreSuji_xx0x").gameObject;
		obj_score_suji_x0xx = obj_ui_root.transform.FindChild ("SpriteScoreSuji_x0xx").gameObject;
		obj_score_suji_0xxx = obj_ui_root.transform.FindChild ("SpriteScoreSuji_0xxx").gameObject;
		
		obj_score_VR = obj_ui_root.transform.FindChild ("SpriteScore_VR").gameObject;
		obj_score_suji_xxx0_VR = obj_ui_root.transform.FindChild ("SpriteScoreSuji_xxx0_VR").gameObject;
		obj_score_suji_xx0x_VR = obj_ui_root.transform.FindChild ("SpriteScoreSuji_xx0x_VR").gameObject;
		obj_score_suji_x0xx_VR = obj_ui_root.transform.FindChild ("SpriteScoreSuji_x0xx_VR").gameObject;
		obj_score_suji_0xxx_VR = obj_ui_root.transform.FindChild ("SpriteScoreSuji_0xxx_VR").gameObject;
		
		
		sprite_score = obj_score.transform.GetComponent<UISprite>();
		sprite_num_xxx0 = obj_score_suji_xxx0.transform.GetComponent<UISprite>();
		sprite_num_xx0x = obj_score_suji_xx0x.transform.GetComponent<UISprite>();
		sprite_num_x0xx = obj_score_suji_x0xx.transform.GetComponent<UISprite>();
		sprite_num_0xxx = obj_score_suji_0xxx.transform.GetComponent<UISprite>();
		
		sprite_score_VR = obj_score_VR.transform.GetComponent<UISprite>();
		sprite_num_xxx0_VR = obj_score_suji_xxx0_VR.transform.GetComponent<UISprite>();
		sprite_num_xx0x_VR = obj_score_suji_xx0x_VR.transform.GetComponent<UISprite>();
		sprite_num_x0xx_VR = obj_score_suji_x0xx_VR.transform.GetComponent<UISprite>();
		sprite_num_0xxx_VR = obj_score_suji_0xxx_VR.transform.GetComponent<UISprite>();
		
		
		// Primes both sets with the digits of score, thousands first, so with score at 0 every
		// sprite shows num0.
		NumCh (KetaGet (4,4, score) , sprite_num_xxx0);
		NumCh (KetaGet (4,3, score) , sprite_num_xx0x);
		NumCh (KetaGet (4,2, score) , sprite_num_x0xx);
		NumCh (KetaGet (4,1, score) , sprite_num_0xxx);
		
		NumCh (KetaGet (4,4, score) , sprite_num_xxx0_VR);
		NumCh (KetaGet (4,3, score) , sprite_num_xx0x_VR);
		NumCh (KetaGet (4,2, score) , sprite_num_x0xx_VR);
		NumCh (KetaGet (4,1, score) , sprite_num_0xxx_VR);
		
		// All ten start hidden; ScoreOn(true) is what turns them on.
		obj_score.SetActive (false);
		obj_score_suji_xxx0.SetActive (false);
		obj_score_suji_xx0x.SetActive (false);
		obj_score_suji_x0xx.SetActive (false);
		obj_score_suji_0xxx.SetActive (false);
		
		obj_score_VR.SetActive (false);
		obj_score_suji_xxx0_VR.SetActive (false);
		obj_score_suji_xx0x_VR.SetActive (false);
		obj_score_suji_x0xx_VR.SetActive (false);
		obj_score_suji_0xxx_VR.SetActive (false);
		
		sprite_num_xxx0 = obj_score_suji_xxx0.transform.GetComponent<UISprite>();
		sprite_num_xx0x = obj_score_suji_xx0x.transform.GetComponent<UISprite>();
		sprite_num_x0xx = obj_score_suji_x0xx.transform.GetComponent<UISprite>();
		sprite_num_0xxx = obj_score_suji_0xxx.transform.GetComponent<UISprite>();
		
		sprite_num_xxx0_VR = obj_score_suji_xxx0_VR.transform.GetComponent<UISprite>();
		sprite_num_xx0x_VR = obj_score_suji_xx0x_VR.transform.GetComponent<UISprite>();
		sprite_num_x0xx_VR = obj_score_suji_x0xx_VR.transform.GetComponent<UISprite>();
		sprite_num_0xxx_VR = obj_score_suji_0xxx_VR.transform.GetComponent<UISprite>();
	}
	
	void CountDownInit ()
	{
		progress_id = 0;
		ball_power = 0;
	}

	/// <summary>
	/// Writes sc into the four digits, thousands first. Values above 9999 lose their upper places
	/// (12345 shows 2345). A negative sc gives negative digits for its nonzero places, and NumCh
	/// ignores them, so those sprites keep their old names. The second set is refreshed only in
	/// dive camera mode.
	/// </summary>
	public void ScoreSet (int sc)
	{
		NumCh ( KetaGet(4,4, sc) , sprite_num_xxx0 );
		NumCh ( KetaGet(4,3, sc) , sprite_num_xx0x );
		NumCh ( KetaGet(4,2, sc) , sprite_num_x0xx );
		NumCh ( KetaGet(4,1, sc) , sprite_num_0xxx );
		
		if (script_game.dive_camera_use_flg == true)
		{
		NumCh ( KetaGet(4,4, sc) , sprite_num_xxx0_VR );
		NumCh ( KetaGet(4,3, sc) , sprite_num_xx0x_VR );
		NumCh ( KetaGet(4,2, sc) , sprite_num_x0xx_VR );
		NumCh ( KetaGet(4,1, sc) , sprite_num_0xxx_VR );
		}
	}

	/// <summary>
	/// Sets num0 to num9 for a digit of 0 to 9; any other value leaves the sprite name unchanged.
	/// </summary>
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
	/// Returns one decimal digit of no2, counted from the left within max_keta digits: get_keta 1
	/// is the thousands place and 4 the units when max_keta is 4. Example: KetaGet(4,2,1234) gives
	/// 2. Digits above the top place are dropped, so 12345 reads as 2345.
	/// </summary>
	int KetaGet (int max_keta , int get_keta ,int no2)	
	{
		int i;
		int f = 1;
		int ketaansi = 0;
		
		// f starts at the value of the highest place; a max_keta outside 1 to 4 leaves it at 1.
		if (max_keta == 1){f = 1;}
		if (max_keta == 2){f = 10;}
		if (max_keta == 3){f = 100;}
		if (max_keta == 4){f = 1000;}
		
		// Each pass moves one place right by dividing f by 10 and stops on pass get_keta - 1; a
		// get_keta outside 1 to max_keta never breaks, so the last pass's units digit is returned.
		for (i=0; i<max_keta; i++)
		{
			ketaansi = (no2/f) % 10;
			f = f / 10;
			
			if (i == get_keta - 1){break;}
		}
		
		return ketaansi;
	}
	
	
	UISprite sprite_score;
	
	UISprite sprite_num_xxx0;
	UISprite sprite_num_xx0x;
	UISprite sprite_num_x0xx;
	UISprite sprite_num_0xxx;
	
	
	
	UISprite sprite_score_VR;
	
	UISprite sprite_num_xxx0_VR;
	UISprite sprite_num_xx0x_VR;
	UISprite sprite_num_x0xx_VR;
	UISprite sprite_num_0xxx_VR;
	
	
	/// <summary>
	/// Vertical offset added to every rect in ScoreOn. Because it is a field, each call resets it
	/// at the start, and any overlapping run steps the same value.
	/// </summary>
	float scroll_y;
	
	/// <summary>
	/// Coroutine advancing one frame per yield. With flg true it slides the panel down to rest and
	/// shows it. With flg false it slides the panel up to 250 and then hides all ten objects. At
	/// 270 units per second, sliding in takes about 200/270 ≈ 0.74 s without dive camera and
	/// 300/270 ≈ 1.1 s with it.
	/// </summary>
	public IEnumerator ScoreOn (bool flg)
	{
		float pos_hosei_y;
		
		// In dive camera mode the rest offset is -50 instead of 0, so the panel settles 50 units
		// lower.
		if (script_game.dive_camera_use_flg == true)
		{
			pos_hosei_y = 50.0f;
		}
		else
		{
			pos_hosei_y = 0.0f;
		}
		
		// Sliding in starts above rest: at 250 with dive camera and 200 without. Sliding out
		// always starts from rest, whatever the current position is.
		if (flg == true)
		{
			if (script_game.dive_camera_use_flg == true)
			{
			scroll_y = 250;
			}
			else
			{
			scroll_y = 200;
			}
		}
		else
		{
			scroll_y = 0 - pos_hosei_y;
		}
		
		UIRect rect_score = obj_score.transform.GetComponent<UIRect>();

		UIRect rect_score_suji_0xxx = obj_score_suji_0xxx.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_x0xx = obj_score_suji_x0xx.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_xx0x = obj_score_suji_xx0x.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_xxx0 = obj_score_suji_xxx0.transform.GetComponent<UIRect>();
		
		
		UIRect rect_score_VR = obj_score_VR.transform.GetComponent<UIRect>();

		UIRect rect_score_suji_0xxx_VR = obj_score_suji_0xxx_VR.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_x0xx_VR = obj_score_suji_x0xx_VR.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_xx0x_VR = obj_score_suji_xx0x_VR.transform.GetComponent<UIRect>();
		UIRect rect_score_suji_xxx0_VR = obj_score_suji_xxx0_VR.transform.GetComponent<UIRect>();



		float pos_x;
		float pos_y;

		// Base position of the panel; dive camera mode moves it 600 right and 70 down.
		if (script_game.dive_camera_use_flg == true)
		{
			pos_x = 600;
			pos_y = 230;
		}
		else
		{
			pos_x = 0;
			pos_y = 300;
		}


		while (true)
		{
			if (flg == true)
			{
				// The -100 snap only applies when one frame overshoots past -100; otherwise the
				// break check below ends the loop first, possibly slightly under rest. Example
				// without dive camera at 60 fps: steps of 4.5 take 200 down to -2.5, which is
				// drawn and then ends the loop.
				scroll_y -= Time.deltaTime * 270;
				
				if (scroll_y < 0 - 100)
				{
					scroll_y = 0 - pos_hosei_y;
				}
			}
			else
			{
				// Clamped to 250, the value the hide check below waits for.
				scroll_y += Time.deltaTime * 270;
				
				if (scroll_y > 250)
				{
					scroll_y = 250;
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				// Local x for each element: the label at -400 and the digits 50 apart from -250
				// (thousands) to -100 (units), all shifted by pos_x. The -105.5 and -64 offsets
				// are half of the 211 and 128 sizes.
				tmp_local_ngui_pos_x = -400+pos_x;
				rect_score.SetRect ( -105.5f + tmp_local_ngui_pos_x , -34.5f+pos_y + scroll_y,  211 , 69);//output
				{
					float tmp_right_space;
					// tmp_right_space equals Screen.width/2 minus the local x, so the second set's
					// x is the first set's x minus half the screen width. Example: with
					// Screen.width 1280 and dive camera, the label's local x is 200, the first set
					// sits at 94.5, the right space is 440 and the second set sits at -545.5.
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_score_VR.SetRect ( -105.5f - tmp_right_space , -34.5f+pos_y + scroll_y,  211 , 69);//output
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = -250+pos_x;
				rect_score_suji_0xxx.SetRect (-64+tmp_local_ngui_pos_x , -64+pos_y + scroll_y,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_score_suji_0xxx_VR.SetRect (-64-tmp_right_space , -64+pos_y + scroll_y,  128 , 128);//output
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = -200+pos_x;
				rect_score_suji_x0xx.SetRect (-64+tmp_local_ngui_pos_x , -64+pos_y + scroll_y,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_score_suji_x0xx_VR.SetRect (-64-tmp_right_space , -64+pos_y + scroll_y,  128 , 128);//output
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = -150+pos_x;
				rect_score_suji_xx0x.SetRect (-64+tmp_local_ngui_pos_x , -64+pos_y + scroll_y,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_score_suji_xx0x_VR.SetRect (-64-tmp_right_space , -64+pos_y + scroll_y,  128 , 128);//output
				}
			}
			
			{
				float tmp_local_ngui_pos_x;
				tmp_local_ngui_pos_x = -100+pos_x;
				rect_score_suji_xxx0.SetRect (-64+tmp_local_ngui_pos_x , -64+pos_y + scroll_y,  128 , 128);//output
				{
					float tmp_right_space;
					tmp_right_space = Screen.width - (Screen.width*0.5f + tmp_local_ngui_pos_x);
					rect_score_suji_xxx0_VR.SetRect (-64-tmp_right_space , -64+pos_y + scroll_y,  128 , 128);//output
				}
			}
			
			
			// Showing repeats on every frame of the slide in, so the panel appears on the first
			// frame at its start position. The loop ends once that frame's rects have reached the
			// rest value.
			if (flg == true)
			{
				obj_score.SetActive (true);
				obj_score_suji_xxx0.SetActive (true);
				obj_score_suji_xx0x.SetActive (true);
				obj_score_suji_x0xx.SetActive (true);
				obj_score_suji_0xxx.SetActive (true);
				
				if (script_game.dive_camera_use_flg == true)
				{
					obj_score_VR.SetActive (true);
					obj_score_suji_xxx0_VR.SetActive (true);
					obj_score_suji_xx0x_VR.SetActive (true);
					obj_score_suji_x0xx_VR.SetActive (true);
					obj_score_suji_0xxx_VR.SetActive (true);
				}
				
				if ( scroll_y <= 0 - pos_hosei_y )
				{
					break;
				}
				
			}
			else
			{
				// Hiding waits until the panel is fully up at 250, then hides the second set too,
				// even if it was never shown.
				if ( scroll_y >= 250 )
				{
					obj_score.SetActive (false);
					obj_score_suji_xxx0.SetActive (false);
					obj_score_suji_xx0x.SetActive (false);
					obj_score_suji_x0xx.SetActive (false);
					obj_score_suji_0xxx.SetActive (false);
					
					obj_score_VR.SetActive (false);
					obj_score_suji_xxx0_VR.SetActive (false);
					obj_score_suji_xx0x_VR.SetActive (false);
					obj_score_suji_x0xx_VR.SetActive (false);
					obj_score_suji_0xxx_VR.SetActive (false);
					break;
				}
			}
			// Waits one frame before the next step.
			yield return 0;
		}
		
	}
}
