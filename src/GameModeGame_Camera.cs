/*
 * Runs an endless per-frame coroutine, begun from Start, that calls Main's ApplicationQuitCalc
 * every frame. While camera_calc_flg is true, the coroutine also places the main camera at entry 0
 * of GameModeGame's camera array and aims it at that entry's p point. CameraInit clears the flag,
 * so the camera is left alone until the flag is set again.
 */
using UnityEngine;
using System.Collections;

/*
GameModeGame_Camera()
Awake()
Start()

public void CameraInit() 
public IEnumerator Camera_Coroutine() 
*/

public class GameModeGame_Camera : MonoBehaviour {

    private Main script_main;
	private GameModeGame script_game;
	private GameObject obj_ui_root_3d;

    public bool camera_calc_flg;

    public GameModeGame_Camera(){
    }

	void Awake () {
		//init
        script_main = Camera.mainCamera.GetComponent<Main>();
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
	}

	IEnumerator Start () {     
        // The coroutine never ends, so Start stays suspended for the object's lifetime.
        yield return StartCoroutine(Camera_Coroutine());	
	}

    public void CameraInit()
    {
        Camera.main.fieldOfView = 60f;

        this.camera_calc_flg = false;
    }

    public IEnumerator Camera_Coroutine()
    {
        while (true)
        {
			script_main.ApplicationQuitCalc();

            if (this.camera_calc_flg == true)
            {
                //0 line
                Camera.main.transform.position = script_game.camera[0].v;
                Camera.main.transform.LookAt(script_game.camera[0].p);
            }

            yield return 0;
        }
    }
}
