/*
 * Keeps a ten-entry high-score table, merges each finished game's score into it, stores it in
 * PlayerPrefs and shows it as a timed ranking screen. Awake loads any saved table. Calc, a
 * coroutine, runs the screen: RankingOrderCalc sorts the new score in with H_Calc_Max_Sort_Int and
 * records the row it reached, and Game2Save writes the table back. Sprites are then built, placed
 * and given digits through KetaGet and NumCh, and a marker sways beside the new row for about five
 * seconds. Every sprite is then destroyed and control passes to the title mode. When the game's
 * dive_camera_use_flg is set, each sprite gets a twin so the screen is drawn once in each half of
 * the display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameModeRanking : MonoBehaviour {

	/// <summary>
	/// MAX sets the length of every per-row array; the temporary sort arrays use MAX+1 so they can
	/// hold the candidate score as an eleventh entry.
	/// </summary>
	public enum DEF_RANKING_TBL
	{
			MAX = 10,
	};

	/// <summary>
	/// A value type, so ranking_tbl[i].score assigns straight into the array element and needs no
	/// copy written back.
	/// </summary>
	public struct RANKING_TBL						//ランキング動作時テーブル
	{
		public	int		score;					//スコア
	};

	//=============
	//参照してる各スクリプトアドレス
	//=============
	private Main				script_main;
	/// <summary>
	/// Supplies the finished game's score and dive_camera_use_flg, which decides whether every VR
	/// twin below is created and placed.
	/// </summary>
	private GameModeGame		script_game;
	private ScreenFade			script_screen_fade;
	/// <summary>
	/// Provides CalcSinTblGet, whose result is the horizontal sway offset of the rank marker in
	/// Calc.
	/// </summary>
	private Math				script_math;
	private GameModeGame_UiSpeed	script_UiSpeed;
	//OBJアドレス
	private GameObject			obj_ui_root;
	/// <summary>
	/// Each row's score is drawn as four single-digit sprites. xxx0 shows the ones digit at x=100,
	/// xx0x the tens at 60, x0xx the hundreds at 20 and 0xxx the thousands at -20, all in UI-root
	/// layout units.
	/// </summary>
	private GameObject[]		test_obj_xxx0 = new GameObject[(int)DEF_RANKING_TBL.MAX];			//テスト表示
	/// <summary>
	/// The _VR arrays are filled only when dive_camera_use_flg is true; otherwise their slots stay
	/// null, which is why the cleanup in Calc tests each one for null.
	/// </summary>
	private GameObject[]		test_obj_xxx0_VR = new GameObject[(int)DEF_RANKING_TBL.MAX];		//VRテスト表示
	private GameObject[]		test_obj_xx0x = new GameObject[(int)DEF_RANKING_TBL.MAX];			//テスト表示
	private GameObject[]		test_obj_xx0x_VR = new GameObject[(int)DEF_RANKING_TBL.MAX];		//VRテスト表示
	private GameObject[]		test_obj_x0xx = new GameObject[(int)DEF_RANKING_TBL.MAX];			//テスト表示
	private GameObject[]		test_obj_x0xx_VR = new GameObject[(int)DEF_RANKING_TBL.MAX];		//VRテスト表示
	private GameObject[]		test_obj_0xxx = new GameObject[(int)DEF_RANKING_TBL.MAX];			//テスト表示
	private GameObject[]		test_obj_0xxx_VR = new GameObject[(int)DEF_RANKING_TBL.MAX];		//VRテスト表示
	private GameObject			obj_title;									//タイトル表示
	private GameObject			obj_title_VR;								//VRタイトル表示
	private GameObject			obj_plate;									//σプレート表示
	private GameObject			obj_plate_VR;								//VRσプレート表示
	private GameObject			obj_ranking_moji;							//ランキング文字表示
	private GameObject			obj_ranking_moji_VR;						//VRランキング文字表示
	private GameObject			obj_ranking_mark;							//ランキングマーク表示
	private GameObject			obj_ranking_mark_VR;						//VRランキングマーク表示
	/// <summary>
	/// One rank-label sprite per row, loaded from a prefab whose name ends in the row index.
	/// </summary>
	private GameObject[]		obj_ranking = new GameObject[(int)DEF_RANKING_TBL.MAX];			//ランキングデフォ表示
	private GameObject[]		obj_ranking_VR = new GameObject[(int)DEF_RANKING_TBL.MAX];		//VRランキングデフォ表示
	//変数ちゃん==============
	//本編
	private int					ranking_in_rank = -1;							//今回のランキング順位表示用
	/// <summary>
	/// Current scores in descending order, index 0 being the top row. Save2Game fills it at
	/// start-up and RankingOrderCalc rewrites it after each game.
	/// </summary>
	private	RANKING_TBL[]		ranking_tbl			=new RANKING_TBL[(int)DEF_RANKING_TBL.MAX];		//ランキング動作時テーブル
	private	RANKING_TBL[]		ranking_tbl_org		=new RANKING_TBL[(int)DEF_RANKING_TBL.MAX];		//ランキングチェック用テーブル
	/// <summary>
	/// Marker written by Game2Save. Save2Game loads the scores only when the stored value equals
	/// this one, and PlayerPrefs.GetInt returns 0 for a missing key, so a first run keeps the
	/// zeroed table.
	/// </summary>
	private int					card_edit_load_check_id = 673456;				//セーブデータ起動チェック用ID
	//汎用
	private	int[]				tmp_local_sort_id_tbl = new int[(int)DEF_RANKING_TBL.MAX+1];			//テンポラリソート用ＩＤテーブル
	/// <summary>
	/// Slots 0 to 9 take the stored scores and slot MAX (10) takes the candidate before sorting.
	/// </summary>
	private	int[]				tmp_local_sort_score = new int[(int)DEF_RANKING_TBL.MAX+1];				//テンポラリソート用スコアテーブル

	//=====================================================================================================================
	void Awake(){
		// The leading slash finds a root-level object named "UI Root". Its localScale converts
		// every layout coordinate in Calc into world units.
		obj_ui_root		= transform.Find("/UI Root").gameObject;
		script_main					= Camera.mainCamera.GetComponent<Main>();
		script_game					= GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		script_screen_fade			= GameObject.Find("Main Camera").GetComponent<ScreenFade>();
		script_math					= Camera.mainCamera.GetComponent<Math>();
		script_UiSpeed				= Camera.mainCamera.GetComponent<GameModeGame_UiSpeed>();
		// Zeroing comes before the load, so without save data every row holds 0 and any
		// non-negative score ranks in.
		ranking_tbl[0].score		= 0;
		ranking_tbl[1].score		= 0;
		ranking_tbl[2].score		= 0;
		ranking_tbl[3].score		= 0;
		ranking_tbl[4].score		= 0;
		ranking_tbl[5].score		= 0;
		ranking_tbl[6].score		= 0;
		ranking_tbl[7].score		= 0;
		ranking_tbl[8].score		= 0;
		ranking_tbl[9].score		= 0;
		ranking_tbl_org[0].score	= 0;
		ranking_tbl_org[1].score	= 0;
		ranking_tbl_org[2].score	= 0;
		ranking_tbl_org[3].score	= 0;
		ranking_tbl_org[4].score	= 0;
		ranking_tbl_org[5].score	= 0;
		ranking_tbl_org[6].score	= 0;
		ranking_tbl_org[7].score	= 0;
		ranking_tbl_org[8].score	= 0;
		ranking_tbl_org[9].score	= 0;
		// Must follow the zero-fill, because it overwrites the table only when the saved marker
		// matches.
		Save2Game();
	}

	//---------------------------------------------------------------------------------------------------------------------
	//メイン
	//---------------------------------------------------------------------------------------------------------------------
	public IEnumerator Calc()
	{
		float	tmp_wait_time = 0;
		Camera.mainCamera.backgroundColor = new Color( 0,0,0,0 ) ;
		script_UiSpeed.SpeedOn(false);	//表示スピードで重くなるから切る

		//一位から順位計算（ランキング順位、ランキング表示用データ作成）
		RankingOrderCalc(true,script_game.score);

		//セーブ
		Game2Save();

		//表示用ＯＢＪ作成
		obj_title			= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteTitle" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		// Each prefab is loaded by resource path and spawned at the origin; Calc moves it into
		// place after the following frame wait.
		if(script_game.dive_camera_use_flg==true)obj_title_VR		= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteTitle" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		obj_plate			= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRankingPlate" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		if(script_game.dive_camera_use_flg==true)obj_plate_VR		= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRankingPlate" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		obj_ranking_moji	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRanking" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		if(script_game.dive_camera_use_flg==true)obj_ranking_moji_VR	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRanking" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		obj_ranking_mark	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRankinkMark" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		if(script_game.dive_camera_use_flg==true)obj_ranking_mark_VR	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteRankinkMark" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		//--- スコアテスト表示 ---
		for(int tmp_local_seq=0;tmp_local_seq<(int)DEF_RANKING_TBL.MAX;tmp_local_seq++){
			// Names combine the digit column and row, for example "ranking_xx0x_3" for the tens
			// digit of row 3.
			test_obj_xxx0[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
			test_obj_xxx0[tmp_local_seq].name = "ranking_xxx0_"+tmp_local_seq;
			if(script_game.dive_camera_use_flg==true){
				test_obj_xxx0_VR[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
				test_obj_xxx0_VR[tmp_local_seq].name = "ranking_xxx0_VR_"+tmp_local_seq;
			}
			test_obj_xx0x[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
			test_obj_xx0x[tmp_local_seq].name = "ranking_xx0x_"+tmp_local_seq;
			if(script_game.dive_camera_use_flg==true){
				test_obj_xx0x_VR[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
				test_obj_xx0x_VR[tmp_local_seq].name = "ranking_xx0x_VR_"+tmp_local_seq;
			}
			test_obj_x0xx[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
			test_obj_x0xx[tmp_local_seq].name = "ranking_x0xx_"+tmp_local_seq;
			if(script_game.dive_camera_use_flg==true){
				test_obj_x0xx_VR[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
				test_obj_x0xx_VR[tmp_local_seq].name = "ranking_x0xx_VR_"+tmp_local_seq;
			}
			test_obj_0xxx[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
			test_obj_0xxx[tmp_local_seq].name = "ranking_0xxx_"+tmp_local_seq;
			if(script_game.dive_camera_use_flg==true){
				test_obj_0xxx_VR[tmp_local_seq]	= (GameObject)Instantiate( Resources.Load( "Prefabs/OBJ_SpriteSuji" ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
				test_obj_0xxx_VR[tmp_local_seq].name = "ranking_0xxx_VR_"+tmp_local_seq;
			}
		}

		yield return 0;	//オブジェクトが生成される前にここにくることがあるので１フレーム待機する

		//--- メッセージ表示位置設定 ---
		//タイトル
		UIRect			rect_title		= obj_title.transform.GetComponent<UIRect>();
		// In the non-VR layout the title keeps the rect set by its prefab.
		if(script_game.dive_camera_use_flg==false){
			//通常（PC版等）はそのまま
		}else{
			//VR用
			UIRect			rect_title_VR	= obj_title_VR.transform.GetComponent<UIRect>();
			// Screen.width*0.5*0.5 is a quarter of the screen width. At a width of 1280 that is
			// 320, so the main title moves 320 right and the VR copy 320 left, centring a
			// 640-by-768 rect in each half.
			rect_title.SetRect  ( -320.0f + (Screen.width*0.5f*0.5f) , -384.0f , 640.0f , 768.0f );
			rect_title_VR.SetRect ( -320.0f - (Screen.width*0.5f*0.5f) , -384.0f , 640.0f , 768.0f );
		}

		//σプレート
		if(script_game.dive_camera_use_flg==false){
			// Positions are layout units times the UI root scale, so the plate sits at layout
			// (0,20) whatever that scale is.
			obj_plate.transform.position	= new Vector3( 0                  * obj_ui_root.transform.localScale.x , 20 * obj_ui_root.transform.localScale.y , 0 );
		}else{
			obj_plate.transform.position	= new Vector3( 0+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , 20 * obj_ui_root.transform.localScale.y , 0 );
			obj_plate_VR.transform.position	= new Vector3( 0- (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , 20 * obj_ui_root.transform.localScale.y , 0 );
		}	

		//ランキング文字
		if(script_game.dive_camera_use_flg==false){
			obj_ranking_moji.transform.position		= new Vector3( 0                  * obj_ui_root.transform.localScale.x , 300 * obj_ui_root.transform.localScale.y , 0 );
		}else{
			obj_ranking_moji.transform.position		= new Vector3( 0+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , 300 * obj_ui_root.transform.localScale.y , 0 );
			obj_ranking_moji_VR.transform.position	= new Vector3( 0-(Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)    , 300 * obj_ui_root.transform.localScale.y , 0 );
		}

		//スコア
		for(int i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			if(script_game.dive_camera_use_flg==false){
				// Row i sits at layout y 240-i*55, so row 0 is at 240 and row 9 at -255.
				test_obj_xxx0[i].transform.position	= new Vector3( 100 * obj_ui_root.transform.localScale.x , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}else{
				test_obj_xxx0[i].transform.position		= new Vector3( 100 * obj_ui_root.transform.localScale.x + (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
				test_obj_xxx0_VR[i].transform.position	= new Vector3( 100 * obj_ui_root.transform.localScale.x - (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}
			if(script_game.dive_camera_use_flg==false){
				test_obj_xx0x[i].transform.position	= new Vector3( 60  * obj_ui_root.transform.localScale.x , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}else{
				test_obj_xx0x[i].transform.position		= new Vector3( 60  * obj_ui_root.transform.localScale.x+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
				test_obj_xx0x_VR[i].transform.position	= new Vector3( 60  * obj_ui_root.transform.localScale.x- (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}
			if(script_game.dive_camera_use_flg==false){
				test_obj_x0xx[i].transform.position	= new Vector3( 20  * obj_ui_root.transform.localScale.x , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}else{
				test_obj_x0xx[i].transform.position		= new Vector3( 20  * obj_ui_root.transform.localScale.x+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
				test_obj_x0xx_VR[i].transform.position	= new Vector3( 20  * obj_ui_root.transform.localScale.x- (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}
			if(script_game.dive_camera_use_flg==false){
				test_obj_0xxx[i].transform.position	= new Vector3( -20 * obj_ui_root.transform.localScale.x , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}else{
				test_obj_0xxx[i].transform.position		= new Vector3( -20 * obj_ui_root.transform.localScale.x+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
				test_obj_0xxx_VR[i].transform.position	= new Vector3( -20 * obj_ui_root.transform.localScale.x- (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}
		}

		//順位表示
		for(int i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			string		tmp_local_name;		//テンポラリ（プレハブ名管理変数）
			//----リソース名設定-----------------------
			tmp_local_name = "Prefabs/OBJ_SpriteRanking_"+(i);
			//----------------------------------------
			obj_ranking[i]	= (GameObject)Instantiate( Resources.Load( tmp_local_name ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
			if(script_game.dive_camera_use_flg==true)obj_ranking_VR[i]	= (GameObject)Instantiate( Resources.Load( tmp_local_name ) , new Vector3(0,0,0) , Quaternion.Euler( 0, 0, 0 ));
		}
	
		// A second frame wait, this time for the rank-label sprites created just above.
		yield return 0;	//オブジェクトが生成される前にここにくることがあるので１フレーム待機する

		//位置設定
		for(int i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			if(script_game.dive_camera_use_flg==false){
				obj_ranking[i].transform.position	= new Vector3( (-114) * obj_ui_root.transform.localScale.x , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}else{
				obj_ranking[i].transform.position		= new Vector3( (-114) * obj_ui_root.transform.localScale.x+ (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
				obj_ranking_VR[i].transform.position	= new Vector3( (-114) * obj_ui_root.transform.localScale.x- (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   , (240-(i*55)) * obj_ui_root.transform.localScale.y , 0 );
			}
		}

		//スコアテスト表示
		for(int i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			// Reads ranking_tbl after RankingOrderCalc has run, so the new score already appears
			// in its sorted row.
			UISprite		tmp_local_sprite_xxx0	= test_obj_xxx0[i].transform.GetComponent<UISprite>();
			UISprite		tmp_local_sprite_xx0x	= test_obj_xx0x[i].transform.GetComponent<UISprite>();
			UISprite		tmp_local_sprite_x0xx	= test_obj_x0xx[i].transform.GetComponent<UISprite>();
			UISprite		tmp_local_sprite_0xxx	= test_obj_0xxx[i].transform.GetComponent<UISprite>();
			// KetaGet(4,k,…) returns the k-th digit from the left of a four-digit field. For 1234,
			// k=4 gives 4 (x=100) and k=1 gives 1 (x=-20). A score of 56 shows as 0056, and 12345
			// shows as 2345 because only the lowest four digits reach the sprites.
			NumCh(KetaGet(4,4,ranking_tbl[i].score),tmp_local_sprite_xxx0);
			NumCh(KetaGet(4,3,ranking_tbl[i].score),tmp_local_sprite_xx0x);
			NumCh(KetaGet(4,2,ranking_tbl[i].score),tmp_local_sprite_x0xx);
			NumCh(KetaGet(4,1,ranking_tbl[i].score),tmp_local_sprite_0xxx);
			if(script_game.dive_camera_use_flg==true){
				tmp_local_sprite_xxx0	= test_obj_xxx0_VR[i].transform.GetComponent<UISprite>();
				tmp_local_sprite_xx0x	= test_obj_xx0x_VR[i].transform.GetComponent<UISprite>();
				tmp_local_sprite_x0xx	= test_obj_x0xx_VR[i].transform.GetComponent<UISprite>();
				tmp_local_sprite_0xxx	= test_obj_0xxx_VR[i].transform.GetComponent<UISprite>();
				NumCh(KetaGet(4,4,ranking_tbl[i].score),tmp_local_sprite_xxx0);
				NumCh(KetaGet(4,3,ranking_tbl[i].score),tmp_local_sprite_xx0x);
				NumCh(KetaGet(4,2,ranking_tbl[i].score),tmp_local_sprite_x0xx);
				NumCh(KetaGet(4,1,ranking_tbl[i].score),tmp_local_sprite_0xxx);
			}
		}

		//--- ５秒程待ったら終了 ---
		StartCoroutine(script_screen_fade.FadeIn());
		// FadeIn is started but not awaited, so it runs alongside the marker loop below.
		float			blink_scale_sin	=	0;
		while(true){
			float		tmp_local_scale	= 0;
			//--- ランキングマーク横スクロール用 ---
			blink_scale_sin += Time.deltaTime * 520.0f;  //260=>半分の速さ
			// Subtracting 360 once keeps the angle within (-180,180] as long as a single frame
			// adds less than 360, which holds for frames shorter than about 0.69 seconds.
			if(blink_scale_sin > 180.0f )blink_scale_sin -=360.0f;
			// The returned value is added to the marker's x, which gives the sideways sway; the
			// shape of the curve comes from Math.
			tmp_local_scale		= script_math.CalcSinTblGet(0.0f,5.0f,blink_scale_sin);
			//ランキングマークを移動
			if( ranking_in_rank == -1 || 9 < ranking_in_rank ){
				obj_ranking_mark.SetActive(false);
				if(script_game.dive_camera_use_flg==true)obj_ranking_mark_VR.SetActive(false);
			}else{
				if(script_game.dive_camera_use_flg==false){
					obj_ranking_mark.SetActive(true);
					// The marker sits at layout x 160, to the right of the ones-digit column at
					// 100, on the same row height as the new score.
					obj_ranking_mark.transform.position		= new Vector3( 160 * obj_ui_root.transform.localScale.x + tmp_local_scale*obj_ui_root.transform.localScale.x , (240-(ranking_in_rank*55)) * obj_ui_root.transform.localScale.y , 0 );
				}else{
					obj_ranking_mark.SetActive(true);
					obj_ranking_mark.transform.position		= new Vector3( 160 * obj_ui_root.transform.localScale.x + (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   + tmp_local_scale*obj_ui_root.transform.localScale.x , (240-(ranking_in_rank*55)) * obj_ui_root.transform.localScale.y , 0 );
					obj_ranking_mark_VR.SetActive(true);
					obj_ranking_mark_VR.transform.position		= new Vector3( 160 * obj_ui_root.transform.localScale.x - (Screen.width*0.5f*0.5f*obj_ui_root.transform.localScale.x)   + tmp_local_scale*obj_ui_root.transform.localScale.x , (240-(ranking_in_rank*55)) * obj_ui_root.transform.localScale.y , 0 );
				}
			}
			tmp_wait_time += Time.deltaTime;	//経過時間計測
			// Time.deltaTime is summed, so the loop lasts about five seconds at any frame rate. It
			// ends on the first frame past 5.0, before that frame yields.
			if(tmp_wait_time>5.0){
				break;
			}
			yield return 0;
		}
		// This waits for FadeOut to finish, so the objects are destroyed only after the screen has
		// faded.
		yield return StartCoroutine(script_screen_fade.FadeOut());
		
		//--- メモリから削除 ---
		if(obj_title!=null){
			Destroy(obj_title);
		}
		if(obj_title_VR!=null){
			Destroy(obj_title_VR);
		}
		if(obj_plate!=null){
			Destroy(obj_plate);
		}
		if(obj_plate_VR!=null){
			Destroy(obj_plate_VR);
		}
		if(obj_ranking_moji!=null){
			Destroy(obj_ranking_moji);
		}
		if(obj_ranking_moji_VR!=null){
			Destroy(obj_ranking_moji_VR);
		}
		//「NEW」削除
		if(obj_ranking_mark!=null){
			Destroy(obj_ranking_mark);
		}
		//「NEW」削除
		if(obj_ranking_mark_VR!=null){
			Destroy(obj_ranking_mark_VR);
		}
		//テスト表示
		for(int i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			if(test_obj_xxx0[i]!=null){
				Destroy(test_obj_xxx0[i]);
			}
			if(test_obj_xx0x[i]!=null){
				Destroy(test_obj_xx0x[i]);
			}
			if(test_obj_x0xx[i]!=null){
				Destroy(test_obj_x0xx[i]);
			}
			if(test_obj_0xxx[i]!=null){
				Destroy(test_obj_0xxx[i]);
			}
			if(obj_ranking[i]!=null){
				Destroy(obj_ranking[i]);
			}
			if(test_obj_xxx0_VR[i]!=null){
				Destroy(test_obj_xxx0_VR[i]);
			}
			if(test_obj_xx0x_VR[i]!=null){
				Destroy(test_obj_xx0x_VR[i]);
			}
			if(test_obj_x0xx_VR[i]!=null){
				Destroy(test_obj_x0xx_VR[i]);
			}
			if(test_obj_0xxx_VR[i]!=null){
				Destroy(test_obj_0xxx_VR[i]);
			}
			if(obj_ranking_VR[i]!=null){
				Destroy(obj_ranking_VR[i]);
			}
		}
		// The mode switch comes last, after every ranking sprite has been passed to Destroy.
		script_main.GameModeSet((int)Main.GAME_MODE.TITLE);			//タイトル画面の状態へ
	}

	//---------------------------------------------------------------------------------------------------------------------
	//順位計算関数
	//---------------------------------------------------------------------------------------------------------------------
	public void H_Calc_Max_Sort_Int(int max,int[] sort_buf,int[] id_buf)
	{
	    // Sorts the first max entries of sort_buf into descending order by bubble sort and swaps
	    // id_buf in step, so each id stays with its score. It runs max passes of max-1 comparisons
	    // each, which is 110 comparisons for the eleven entries RankingOrderCalc passes.
	    int i,j;
	    int swap = 0;
		int swap_id = 0;
		
		//ちゃんとした所は個数が多い場合バブルソートは不向きだが、一応ちゃんと対応している
	    for (j = 0; j < max; j++) {
	        for (i = 0; i < max - 1; i++) {
	            // The strict < means equal values never swap, so an entry stays ahead of any later
	            // entry with the same score.
	            if (sort_buf[i] < sort_buf[i + 1] ) {

	                swap = sort_buf[i];
					swap_id = id_buf[i];
	                sort_buf[i] = sort_buf[i + 1];
	                sort_buf[i + 1] = swap;
	                id_buf[i] = id_buf[i + 1];
	                id_buf[i + 1] = swap_id;
	            }
	        }
	    }
	}

	//現在ビジュアルでしか見てない
	public void RankingOrderCalc(bool flg,int score)
	{
		// Builds an eleven-entry copy of the table, sorts the candidate score into it and keeps
		// the top ten. It then sets ranking_in_rank to the row the marker should point at.
		int		i;
		int		tmp_local_score = score;

		//テンポラリテーブル制作

		//ＩＤ入力
		tmp_local_sort_id_tbl[0] = 0;
		// Ids 0 to 9 name the original rows and id 10 names the candidate, so after the sort the
		// id array shows where each score moved.
		tmp_local_sort_id_tbl[1] = 1;
		tmp_local_sort_id_tbl[2] = 2;
		tmp_local_sort_id_tbl[3] = 3;
		tmp_local_sort_id_tbl[4] = 4;
		tmp_local_sort_id_tbl[5] = 5;
		tmp_local_sort_id_tbl[6] = 6;
		tmp_local_sort_id_tbl[7] = 7;
		tmp_local_sort_id_tbl[8] = 8;
		tmp_local_sort_id_tbl[9] = 9;
		tmp_local_sort_id_tbl[10] = 10;

		//現在のランキングＤＢをテンポラリにもっていく
		i=0;
		for(;i<(int)DEF_RANKING_TBL.MAX;i++){
			tmp_local_sort_score[i]	= ranking_tbl[i].score;
		}
		
		// With flg false only the temporary copy is made; ranking_tbl and ranking_in_rank stay
		// unchanged.
		if(flg==false)return;
		
		// Reset before ranking so the marker stays hidden unless the check below finds a row.
		ranking_in_rank=-1;

		//テンポラリに今回対象のスコアを代入
		tmp_local_sort_score[(int)DEF_RANKING_TBL.MAX]	= tmp_local_score;
		
		//ソート
		H_Calc_Max_Sort_Int((int)DEF_RANKING_TBL.MAX+1,tmp_local_sort_score,tmp_local_sort_id_tbl);

		//ソート結果を取得
		i=0;
		for(;i<(int)DEF_RANKING_TBL.MAX;i++){
			// Only the top ten of the eleven sorted entries are copied back, so the lowest score
			// drops out. With rows 500, 400, 300 and seven zeros and a candidate of 350, the table
			// becomes 500, 400, 350, 300 and six zeros.
			ranking_tbl[i].score				= tmp_local_sort_score[i];
		}

		//自分のランクインチェック
		for(i=0;i<(int)DEF_RANKING_TBL.MAX;i++){
			// On a tie the sort leaves the existing equal score ahead of the candidate, but <=
			// stops at the first equal row. The marker therefore points at the first of the tied
			// rows, and those rows show the same digits.
			if(ranking_tbl[i].score <= tmp_local_score){	//おなじだったら自分が上に行くように
				break;
			}
		}
		// In the example above, 500 and 400 fail the test and 350 passes, so i is 2. If all ten
		// rows hold 100 and the candidate is 50, no row passes, i reaches 10 and the marker is
		// hidden.
		ranking_in_rank = i;	//0～9はランキング位置、10はランク外
	}

	//NUM_SPRITE変更
	void NumCh(	int	num , UISprite sprite )
	{
		// Any value outside 0 to 9, such as the negative digits a negative score yields through %,
		// matches no branch and leaves the sprite's name as it was.
		if( num == 0 )sprite.spriteName = "num0";
		if( num == 1 )sprite.spriteName = "num1";
		if( num == 2 )sprite.spriteName = "num2";
		if( num == 3 )sprite.spriteName = "num3";
		if( num == 4 )sprite.spriteName = "num4";
		if( num == 5 )sprite.spriteName = "num5";
		if( num == 6 )sprite.spriteName = "num6";
		if( num == 7 )sprite.spriteName = "num7";
		if( num == 8 )sprite.spriteName = "num8";
		if( num == 9 )sprite.spriteName = "num9";
	}

	//切り捨て
	int KetaGet(int max_keta,int get_keta , int no2)
	{
		// The divisor starts at 10^(max_keta-1) and is divided by ten on each pass. With max_keta
		// 4 and score 1234, the passes yield 1, 2, 3 and 4, and the loop stops on pass get_keta-1.
		int		i;
		int		tmp_local_keta=1;			//ひけた数の下ケタをしめす
		int		tmp_local_keta_now=0;		//今のひけた数を表現
		// A max_keta outside 1 to 4 leaves the divisor at 1.
		if( max_keta == 1 ){ tmp_local_keta=1; }
		if( max_keta == 2 ){ tmp_local_keta=10; }
		if( max_keta == 3 ){ tmp_local_keta=100; }
		if( max_keta == 4 ){ tmp_local_keta=1000; }
		for(i=0;i<max_keta;i++){
			tmp_local_keta_now = (no2 / tmp_local_keta)%10;
			tmp_local_keta /= 10;
			// get_keta counts from the highest digit (1) to the ones digit (max_keta). If it is 0
			// or less, or larger than max_keta, it never matches i, so the loop runs out and the
			// ones digit is returned.
			if(i==get_keta-1){	//最後だったら抜ける
				break;
			}
		}
		return tmp_local_keta_now;
	}

	//--------------------------------------------------------------------------------------------
	//ゲーム本編：■ゲームセーブ
	//--------------------------------------------------------------------------------------------
	public void Game2Save()
	{
		//セーブデータ作成 (起動チェック)
		PlayerPrefs.SetInt( "BurguerRunnerSaveData_LoadCheckId" , card_edit_load_check_id);
		//ランキングテーブル
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable0" , RankingTableGet(0) );
		// Each row has its own key, ending in the row index, and the marker key is written before
		// the ten scores. Save2Game reads back exactly these keys.
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable1" , RankingTableGet(1) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable2" , RankingTableGet(2) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable3" , RankingTableGet(3) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable4" , RankingTableGet(4) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable5" , RankingTableGet(5) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable6" , RankingTableGet(6) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable7" , RankingTableGet(7) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable8" , RankingTableGet(8) );
		PlayerPrefs.SetInt("BurguerRunnerSaveData_RankingTable9" , RankingTableGet(9) );
	}

	//--------------------------------------------------------------------------------------------
	//ゲーム本編：■ゲームロード
	//--------------------------------------------------------------------------------------------
	public void Save2Game()
	{
		//セーブデータがあるかどうかを確認（起動チェック）
		if(PlayerPrefs.GetInt("BurguerRunnerSaveData_LoadCheckId") == card_edit_load_check_id ){
			//データが読み込まれた時点では、一応保存されていたデータです
			int		tmp_local_id;						//保存文字チェック
			// Each saved slot goes back into the same row index through RankingTableSet, so the
			// descending order written by Game2Save is restored.
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable0");
			RankingTableSet(0,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable1");
			RankingTableSet(1,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable2");
			RankingTableSet(2,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable3");
			RankingTableSet(3,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable4");
			RankingTableSet(4,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable5");
			RankingTableSet(5,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable6");
			RankingTableSet(6,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable7");
			RankingTableSet(7,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable8");
			RankingTableSet(8,tmp_local_id);
			tmp_local_id = PlayerPrefs.GetInt("BurguerRunnerSaveData_RankingTable9");
			RankingTableSet(9,tmp_local_id);
		}else{
			//データが読み込まれた時点では、一度も保存されていません
		}
	}

	//--------------------------------------------------------------------------------------------
	//個別処理：■ランキングテーブルスコアセッター
	//--------------------------------------------------------------------------------------------
	public void RankingTableSet(int ranking_id,int score)
	{
		// ranking_id must be 0 to 9; any other index makes the array access throw
		// IndexOutOfRangeException.
		ranking_tbl[ranking_id].score = score;
	}

	//--------------------------------------------------------------------------------------------
	//個別処理：■ランキングテーブルスコアゲッター
	//--------------------------------------------------------------------------------------------
	public int RankingTableGet(int ranking_id)
	{
		// Same 0 to 9 range as the setter; Game2Save calls this once for each row.
		return ranking_tbl[ranking_id].score;
	}
}
