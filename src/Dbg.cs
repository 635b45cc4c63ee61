using UnityEngine;

public class Dbg : MonoBehaviour
{
	private GameObject uiCamera;			// NGUIのUI用カメラ
	// debug object関連
	private GameObject obj_meter_dbg;		// debugdisp

	private DBG_INFO dbg_info;
	private float check_time = 0;
	private float check_time_ans = 0;

	// Use this for initialization
	void Awake ()
	{
		uiCamera = GameObject.Find("UICamera");
		dbg_info.fps_wait_time = 0;
		dbg_info.fps = 0;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	// FPSの取得
	public float DbgFpsGet()
	{
		return dbg_info.fps;
	}

	// FPS比率の取得
	public float DbgFpsRateGet()
	{
		return dbg_info.fps_rate;
	}

	/// <summary>
	/// Call this before the measured code and DbgFpsScopeAfter after it. Real time ignores
	/// Time.timeScale.
	/// </summary>
	public void DbgFpsScopeBefore()
	{
		check_time = Time.realtimeSinceStartup;
	}

	public void DbgFpsScopeAfter()
	{
		// If Before ran at 10.000 and this runs at 10.016, the result is 0.016 seconds. Without a
		// Before call, the time is measured from startup.
		check_time_ans = Time.realtimeSinceStartup - check_time;
	}

	public float DbgFpsScopeTimeGet()
	{
		return check_time_ans;
	}

    public struct DBG_INFO
    {
        public float fps_wait_time;
		public float fps;
		public float fps_rate;
    }
}
