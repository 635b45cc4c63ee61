/*
 * Runs the whole game as one coroutine loop: after the splash finishes, each pass runs the Calc
 * coroutine of the mode handler chosen by game_mode and waits for it to end. Handlers switch
 * screens by calling GameModeSet, which takes effect once the current Calc returns.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour
{
	// 関連スクリプト
	private Splash script_splash;
	private GameModeTitle game_mode_title;
	private GameModeStandSelect game_mode_stand_select;
	private GameModeGame game_mode_game;
	private GameModeRanking game_mode_ranking;
	// 
	private int game_mode = (int)GAME_MODE.TITLE;

	public bool dbg_disp_flg = false;

	// ゲームモード
	public enum GAME_MODE
	{
		TITLE = 0,		    // タイトル
		ADJUST = 1,			// 調整画面
		GAME = 2,			// ゲーム画面
		RANKING = 3,        // ランキング画面
	}

	void Awake ()
	{
		script_splash = Camera.mainCamera.GetComponent<Splash>();
		game_mode_title = Camera.mainCamera.GetComponent<GameModeTitle>();
		game_mode_stand_select = Camera.mainCamera.GetComponent<GameModeStandSelect>();
		game_mode_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
		game_mode_ranking = Camera.mainCamera.GetComponent<GameModeRanking>();
		game_mode = (int)GAME_MODE.TITLE;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// MainLoop never exits, so Start stays suspended for the whole session.
		yield return StartCoroutine("MainLoop");
	}

	IEnumerator MainLoop ()
	{
		// スプラッシュ画面
		yield return StartCoroutine(script_splash.Calc());

		while(true)
		{
			// An int outside the four GAME_MODE values matches no case, and the loop then just
			// idles one frame per pass.
			switch(game_mode)
			{
			// タイトル
			case (int)GAME_MODE.TITLE:
				yield return StartCoroutine(game_mode_title.Calc());
				break;
			// ゲーム設定
			case (int)GAME_MODE.ADJUST:
				yield return StartCoroutine(game_mode_stand_select.Calc());
				break;
			// ゲーム
			case (int)GAME_MODE.GAME:
				yield return StartCoroutine(game_mode_game.Calc());
				break;
			// ランキング
			case (int)GAME_MODE.RANKING:
				yield return StartCoroutine(game_mode_ranking.Calc());
				break;
			}

			// 終了処理
			if (Input.GetKey(KeyCode.Menu))
			{
				// Menu is checked only once per pass, after a Calc returns, not on every frame.
				Application.Quit();
			}
			
			// Yields a frame each pass so the loop cannot spin forever within a single frame if no
			// case ran.
			yield return 0;
		}
	}

	// 終了処理
	public void ApplicationQuitCalc()
	{
		// Android用
		if (Input.GetKey(KeyCode.Menu))
		{
			Application.Quit();
			return ;
		}
		
		// 終了用
		if (Input.GetKey(KeyCode.F2))
		{
			Application.Quit();
			return ; 
		}
		
		// PC用
		if (Input.GetKey(KeyCode.Escape)) 
		{
			Application.Quit();
			return ; 
		}
	}
	
	// ゲームモード設定
	public void GameModeSet(int mode)
	{
		game_mode = mode;
	}
	
	// ゲームモード取得
	public int GameModeGet()
	{
		return game_mode;
	}

	// デバッグ情報表示フラグ取得処理
	public bool DbgDispFlgGet()
	{
		return dbg_disp_flg;
	}
}
