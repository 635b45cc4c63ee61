/*
 * Holds one race's setup in a single struct: a controller count, a game title id, and a car id,
 * character id and self-driving AI flag for each controller. Each value is read and written
 * through its own Set/Get pair, or On/Off for the flag. The per-controller arrays exist only after
 * Awake has run, so an earlier per-controller call hits a null array.
 */
using UnityEngine;

public class HIDEcarRaceUtil : MonoBehaviour {

    public struct H_CAR_RACE_UTIL
	{
        /// <summary>
        /// Stored exactly as given; it does not size or bound the per-controller arrays.
        /// </summary>
        public int ctrl_max;
        public int game_title_id;
        /// <summary>
        /// 車のID
        /// </summary>
        public int[] car_id;
        /// <summary>
        /// キャラクターのID
        /// </summary>
        public int[] chara_id;
        /// <summary>
        /// 自走AI用
        /// </summary>
        public bool[] ai_auto_use_flg;
    };

    /// <summary>
    /// Because this is a value-type field, the setters change the stored struct in place and not a
    /// copy.
    /// </summary>
    private H_CAR_RACE_UTIL h_car_race_util;

	// Use this for initialization
	void Awake () {
        // All three arrays take their length from the enum's MAX entry, so a ctrl_id outside 0 to
        // MAX-1 throws IndexOutOfRangeException in every indexed accessor.
        h_car_race_util.car_id = new int[(int)GameModeGame.H_CAR_RACE_CTRL.MAX];
        h_car_race_util.chara_id = new int[(int)GameModeGame.H_CAR_RACE_CTRL.MAX];
        h_car_race_util.ai_auto_use_flg = new bool[(int)GameModeGame.H_CAR_RACE_CTRL.MAX];
    }

    public void hideCarRaceUtil_Ctrl_Max_Set( int ctrl_max )
    {
       h_car_race_util.ctrl_max = ctrl_max;
    }

    public int hideCarRaceUtil_Ctrl_Max_Get()
    {
        return h_car_race_util.ctrl_max;
    }

    public void hideCarRaceUtil_Game_Title_Id_Set(int game_title_id)
    {
        h_car_race_util.game_title_id = game_title_id;
    }

    public int hideCarRaceUtil_Game_Title_Id_Get()
    {
        return h_car_race_util.game_title_id;
    }

    public void hideCarRaceUtil_Car_Id_Set( int ctrl_id , int car_id )
    {
        h_car_race_util.car_id[ctrl_id] = car_id;
    }

    public int hideCarRaceUtil_Car_Id_Get( int ctrl_id )
    {
        return h_car_race_util.car_id[ctrl_id];
    }

    public void hideCarRaceUtil_Chara_Id_Set(int ctrl_id, int chara_id)
    {
        h_car_race_util.chara_id[ctrl_id] = chara_id;
    }

    public int hideCarRaceUtil_Chara_Id_Get(int ctrl_id)
    {
        return h_car_race_util.chara_id[ctrl_id];
    }

    /// <summary>
    /// New bool arrays start false, so every controller reads false until On is called.
    /// </summary>
    public void hideCarRaceUtil_Car_Ai_Auto_Use_Flg_On(int ctrl_id)
    {
        h_car_race_util.ai_auto_use_flg[ctrl_id] = true;
    }

    public void hideCarRaceUtil_Car_Ai_Auto_Use_Flg_Off(int ctrl_id)
    {
        h_car_race_util.ai_auto_use_flg[ctrl_id] = false;
    }

    public bool hideCarRaceUtil_Car_Ai_Auto_Use_Flg_Get(int ctrl_id)
    {
        return h_car_race_util.ai_auto_use_flg[ctrl_id];
    }
}
