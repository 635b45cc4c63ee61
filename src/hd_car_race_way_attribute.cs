/*
 * Reduces the four road attribute flags seen by one car to a single base attribute id in its
 * hit_info: 1 takes priority over 2, and 0 means neither was found.
 */
using UnityEngine;

public class hd_car_race_way_attribute : MonoBehaviour
{
     GameModeGame script_game;

	// ------------------------------------------

	void Awake()
	{
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
	}

	// ------------------------------------------

    public void H_Car_Race_Way_Base_Attribute_Calc(int ctrl_id, int attr_flg_0, int attr_flg_1, int attr_flg_2, int attr_flg_3)
    {
        // Reset first so that a car whose flags hold neither 1 nor 2 ends with 0; flags (2, 0, 1,
        // 0) give 1 because 1 is tested first.
        script_game.h_car_race[ctrl_id].hit_info.base_attr_id = 0;
        if (H_Base_Attribute_Flg_Check(attr_flg_0, attr_flg_1, attr_flg_2, attr_flg_3, 1))
        {
            script_game.h_car_race[ctrl_id].hit_info.base_attr_id = 1;
            return;
        }
        if (H_Base_Attribute_Flg_Check(attr_flg_0, attr_flg_1, attr_flg_2, attr_flg_3, 2))
        {
            script_game.h_car_race[ctrl_id].hit_info.base_attr_id = 2;
            return;
        }
    }
    /// <summary>
    /// True when any of the four flags equals attr_id, whatever its position.
    /// </summary>
    bool H_Base_Attribute_Flg_Check(int attr_flg_0, int attr_flg_1, int attr_flg_2, int attr_flg_3, int attr_id)
    {
        if (attr_flg_0 == attr_id)
        {
            return true;
        }
        if (attr_flg_1 == attr_id)
        {
            return true;
        }
        if (attr_flg_2 == attr_id)
        {
            return true;
        }
        if (attr_flg_3 == attr_id)
        {
            return true;
        }
        return false;
    }

}
