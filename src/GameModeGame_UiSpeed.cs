using UnityEngine;

public class GameModeGame_UiSpeed : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake and read only for dive_camera_use_flg, which decides whether the VR copies
    /// of the digits are positioned, updated and shown.
    /// </summary>
    private GameModeGame script_game;

    private GameObject obj_ui_root;//spriteの親

    private GameObject obj_speed_suji_xx0;//画像
    private GameObject obj_speed_suji_x0x;
    private GameObject obj_speed_suji_0xx;
    private GameObject obj_km;
    private UISprite sprite_num_xx0;
    private UISprite sprite_num_x0x;
    private UISprite sprite_num_0xx;

    //VR用
    private GameObject obj_speed_suji_xx0_VR;//画像
    private GameObject obj_speed_suji_x0x_VR;
    private GameObject obj_speed_suji_0xx_VR;
    private GameObject obj_km_VR;
    private UISprite sprite_num_xx0_VR;
    private UISprite sprite_num_x0x_VR;
    private UISprite sprite_num_0xx_VR;
    GameObject uiCamera;

    /// <summary>
    /// Seconds since the digits were last redrawn; SujiBigDisp adds to it each call and SpeedOn
    /// resets it.
    /// </summary>
    private float wait_time;
    private GameObject[] obj_chain_number = new GameObject[3];
    private Vector2[] newUV = new Vector2[4];

	public GameModeGame_UiSpeed(){

    }

    void Awake()
    {
        // Every lookup here is by exact object name, so a renamed or missing object makes the
        // .gameObject or GetComponent access throw; Awake must run before the other methods use
        // these fields.
        script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
        obj_ui_root = transform.Find("/UI Root").gameObject;
        obj_speed_suji_xx0 = obj_ui_root.transform.FindChild("SpriteSpeedSuji_xx0").gameObject;
        obj_speed_suji_x0x = obj_ui_root.transform.FindChild("SpriteSpeedSuji_x0x").gameObject;
        obj_speed_suji_0xx = obj_ui_root.transform.FindChild("SpriteSpeedSuji_0xx").gameObject;
        obj_speed_suji_xx0_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_xx0_VR").gameObject;
        obj_speed_suji_x0x_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_x0x_VR").gameObject;
        obj_speed_suji_0xx_VR = obj_ui_root.transform.FindChild("SpriteSpeedSuji_0xx_VR").gameObject;

        obj_km = obj_ui_root.transform.FindChild("SpriteKm").gameObject;
        obj_km_VR = obj_ui_root.transform.FindChild("SpriteKm_VR").gameObject;
        sprite_num_xx0 = obj_speed_suji_xx0.transform.GetComponent<UISprite>();
        sprite_num_x0x = obj_speed_suji_x0x.transform.GetComponent<UISprite>();
        sprite_num_0xx = obj_speed_suji_0xx.transform.GetComponent<UISprite>();

        sprite_num_xx0_VR = obj_speed_suji_xx0_VR.transform.GetComponent<UISprite>();
        sprite_num_x0x_VR = obj_speed_suji_x0x_VR.transform.GetComponent<UISprite>();
        sprite_num_0xx_VR = obj_speed_suji_0xx_VR.transform.GetComponent<UISprite>();
    }

	//--------------------------------------------------
	// Ui速度サポート初期化処理
	//--------------------------------------------------
	public void UiSpeedInit(){
        //カメラを膨張させた場合は数字の位置が変わる
        int pos_hosei_y = 0;
        // With the dive camera on, the whole row moves up 50 units, so km_h_y is -260 instead of
        // -310.
        if (script_game.dive_camera_use_flg)
        {
            pos_hosei_y = 50;
        }

        float km_h_y = -310f + pos_hosei_y;

        // km/hを中央下部に

        //通常中央x位置
        float now_center_kmx = 500f;
        // Positions are given in UI units and multiplied by the UI Root scale to get world
        // positions.
        obj_km.transform.position = new Vector3(now_center_kmx * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);
        //VR中央位置
        float vr_center_kmx = Screen.width - (Screen.width * 0.5f + now_center_kmx);
        obj_km_VR.transform.position = new Vector3(-vr_center_kmx * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);


        // The digit slots are 50 units apart and go right to left (ones at 400, tens at 350,
        // hundreds at 300), so the number stays right-aligned against the km sprite at 500.
        float x_keta_1 = 400f;
        obj_speed_suji_xx0.transform.position = new Vector3(x_keta_1 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);
        
        //VR用 x 0 0位置
        float vrx_keta_1 = Screen.width - (Screen.width * 0.5f + x_keta_1);
        obj_speed_suji_xx0_VR.transform.position = new Vector3(-vrx_keta_1 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);


        float x_keta_2 = 350f;
        obj_speed_suji_x0x.transform.position = new Vector3(x_keta_2 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);

        float vrx_keta_2 = Screen.width - (Screen.width * 0.5f + x_keta_2);
        obj_speed_suji_x0x_VR.transform.position = new Vector3(-vrx_keta_2 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);


        float x_keta_3 = 300f;
        obj_speed_suji_0xx.transform.position = new Vector3(x_keta_3 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);

        float vrx_keta_3 = Screen.width - (Screen.width * 0.5f + x_keta_3);
        obj_speed_suji_0xx_VR.transform.position = new Vector3(-vrx_keta_3 * obj_ui_root.transform.localScale.x, km_h_y * obj_ui_root.transform.localScale.y, 0);
       
    }

    public void SujiBigDisp(int no2)
    {
        // This must be called every frame, since the timer only advances on calls; the digits then
        // change at most about once every 0.35 seconds.
        wait_time += Time.deltaTime;
        if (wait_time > 0.35f)
        {
    		wait_time = 0f;
            // KetaGet with get_keta 3 returns the ones digit, 2 the tens and 1 the hundreds, so
            // the xx0 sprite holds the ones digit. For 127 this gives 7, 2 and 1.
            NumCh(KetaGet(3, 3, no2), sprite_num_xx0);
            NumCh(KetaGet(3, 2, no2), sprite_num_x0x);
            NumCh(KetaGet(3, 1, no2), sprite_num_0xx);
            if (script_game.dive_camera_use_flg)
            {
                NumCh(KetaGet(3, 3, no2), sprite_num_xx0_VR);
                NumCh(KetaGet(3, 2, no2), sprite_num_x0x_VR);
                NumCh(KetaGet(3, 1, no2), sprite_num_0xx_VR);
            }
        }
    }

	/// <summary>
	/// Only 0 to 9 match; any other value, such as the negative digit that % gives for a negative
	/// speed, leaves the sprite showing its previous digit.
	/// </summary>
	private void NumCh(int num, UISprite sprite){
		if(num == 0) sprite.spriteName = "num0";
		if(num == 1) sprite.spriteName = "num1";
		if(num == 2) sprite.spriteName = "num2";
		if(num == 3) sprite.spriteName = "num3";
		if(num == 4) sprite.spriteName = "num4";
		if(num == 5) sprite.spriteName = "num5";
		if(num == 6) sprite.spriteName = "num6";
		if(num == 7) sprite.spriteName = "num7";
		if(num == 8) sprite.spriteName = "num8";
		if(num == 9) sprite.spriteName = "num9";
	}

	/// <summary>
	/// The loop takes digits from the most significant one down and stops at position get_keta;
	/// with max_keta 3 and no2 of 1234 the hundreds digit is (1234/100)%10 = 2, so only 234 can
	/// appear.
	/// </summary>
	private int KetaGet(int max_keta, int get_keta, int no2) {
		int kk;
		int bi = 1;
		int num = 0;
		// A max_keta other than 1, 2 or 3 leaves bi at 1.
		if(max_keta == 1) bi = 1;
		if(max_keta == 2) bi = 10;
		if(max_keta == 3) bi = 100;
		for(kk=0 ; kk<max_keta ; kk++) {
			num = (no2/bi)%10;
			bi = bi / 10;
            // Each pass also hides leading zeros based on the whole value: 45 shows the ones and
            // tens sprites and hides the hundreds one, and 7, 0 or any negative value shows only
            // the ones sprite.
            if (no2 > 99)
            {
				obj_speed_suji_xx0.SetActive(true);
				obj_speed_suji_x0x.SetActive(true);
				obj_speed_suji_0xx.SetActive(true);
                //VRも合わせて
                if (script_game.dive_camera_use_flg)
                {
                    obj_speed_suji_xx0_VR.SetActive(true);
                    obj_speed_suji_x0x_VR.SetActive(true);
                    obj_speed_suji_0xx_VR.SetActive(true);
                }
            }
			else if(no2 > 9) {
				obj_speed_suji_xx0.SetActive(true);
				obj_speed_suji_x0x.SetActive(true);
				obj_speed_suji_0xx.SetActive(false);
                //VRも合わせて
                if (script_game.dive_camera_use_flg)
                {
                    obj_speed_suji_xx0_VR.SetActive(true);
                    obj_speed_suji_x0x_VR.SetActive(true);
                    obj_speed_suji_0xx_VR.SetActive(false);
                }
			}
			else {
				obj_speed_suji_xx0.SetActive(true);
				obj_speed_suji_x0x.SetActive(false);
				obj_speed_suji_0xx.SetActive(false);
                //VRも合わせて
                if (script_game.dive_camera_use_flg)
                {
                    obj_speed_suji_xx0_VR.SetActive(true);
                    obj_speed_suji_x0x_VR.SetActive(false);
                    obj_speed_suji_0xx_VR.SetActive(false);
                }
			}
			// get_keta is 1-based, so the break at kk == get_keta-1 returns the digit just taken.
			if(kk == get_keta-1) break;
		}
		return num;
	}

    public void SpeedOn(bool flg)
    {
        // Resetting the timer makes the first SujiBigDisp after a toggle wait a full 0.35 seconds
        // before drawing.
        wait_time = 0;
        if (flg == true)
        {
            // All three digit sprites are turned on here, leading zeros included, until the next
            // refresh in SujiBigDisp hides the unused ones.
            obj_km.SetActive(true);
            obj_speed_suji_xx0.SetActive(true);
            obj_speed_suji_x0x.SetActive(true);
            obj_speed_suji_0xx.SetActive(true);
            //VRも合わせて
            if (script_game.dive_camera_use_flg)
            {
                obj_km_VR.SetActive(true);
                obj_speed_suji_xx0_VR.SetActive(true);
                obj_speed_suji_x0x_VR.SetActive(true);
                obj_speed_suji_0xx_VR.SetActive(true);
            }
        }
        else
        {
            obj_km.SetActive(false);
            obj_speed_suji_xx0.SetActive(false);
            obj_speed_suji_x0x.SetActive(false);
            obj_speed_suji_0xx.SetActive(false);
            //VRも合わせて
            obj_km_VR.SetActive(false);
            obj_speed_suji_xx0_VR.SetActive(false);
            obj_speed_suji_x0x_VR.SetActive(false);
            obj_speed_suji_0xx_VR.SetActive(false);
        }
    }
}
