/*
 * Places the four tire matrices of one race car from its chassis and body matrices.
 * H_Car_Race_Tiya first passes each tire's current node, previous node and both nodes of its axle
 * to hd_car_race.H_Car_Race_Tiya_Rot. It then has H_Tiya_Rot_Matrix_Calc copy the chassis
 * orientation into each tire matrix. Finally, for each body corner, it builds a line along the
 * body's y axis and replaces the tire's translation with the point the Math component returns for
 * that line. All state is the per-car entry script_game.h_car_race[ctrl_id], which is read and
 * rewritten in place.
 */
using UnityEngine;
using System;

public class hd_car_race_tiya : MonoBehaviour
{
     GameModeGame script_game;
     Math script_math;

     hd_car_race script_hd_car_race;

	// ------------------------------------------

	void Awake()
	{
		// Looks up the shared game state by object name and the helper components on the main
		// camera. Later methods use these references directly, so the objects must exist when this
		// component wakes.
		script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
        script_math = Camera.mainCamera.GetComponent<Math>();

        script_hd_car_race = Camera.mainCamera.GetComponent<hd_car_race>();
    }

	// ------------------------------------------

	public void H_Car_Race_Tiya(int ctrl_id)
    {
        // Tires 0 and 1 share nodes 0 and 1 as their last two arguments, and tires 2 and 3 share
        // nodes 2 and 3. Each call therefore sees its own node, its previous node and both nodes
        // of its axle.
        script_hd_car_race.H_Car_Race_Tiya_Rot(ctrl_id, 0, script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_old[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[1]);
        script_hd_car_race.H_Car_Race_Tiya_Rot(ctrl_id, 1, script_game.h_car_race[ctrl_id].shassi_info.node_now[1], script_game.h_car_race[ctrl_id].shassi_info.node_old[1], script_game.h_car_race[ctrl_id].shassi_info.node_now[0], script_game.h_car_race[ctrl_id].shassi_info.node_now[1]);
        script_hd_car_race.H_Car_Race_Tiya_Rot(ctrl_id, 2, script_game.h_car_race[ctrl_id].shassi_info.node_now[2], script_game.h_car_race[ctrl_id].shassi_info.node_old[2], script_game.h_car_race[ctrl_id].shassi_info.node_now[2], script_game.h_car_race[ctrl_id].shassi_info.node_now[3]);
        script_hd_car_race.H_Car_Race_Tiya_Rot(ctrl_id, 3, script_game.h_car_race[ctrl_id].shassi_info.node_now[3], script_game.h_car_race[ctrl_id].shassi_info.node_old[3], script_game.h_car_race[ctrl_id].shassi_info.node_now[2], script_game.h_car_race[ctrl_id].shassi_info.node_now[3]);

        // Both values are rot_step scaled by -16 and go to tires 0 and 1, while tires 2 and 3 get
        // 0 in that slot; for rot_step 0.5 each value is -8.
        float rot_z_0 = -(script_game.h_car_race[ctrl_id].shassi_info.rot_step * 16);
        float rot_z_1 = -(script_game.h_car_race[ctrl_id].shassi_info.rot_step * 16);

        H_Tiya_Rot_Matrix_Calc(ctrl_id, script_game.h_car_race[ctrl_id].shassi_info.node_now[0], rot_z_0, script_game.h_car_race[ctrl_id].tiya_info.rot_z[0], script_game.h_car_race[ctrl_id].control_info.tiya_rad[0], 0);
        H_Tiya_Rot_Matrix_Calc(ctrl_id, script_game.h_car_race[ctrl_id].shassi_info.node_now[1], rot_z_1, script_game.h_car_race[ctrl_id].tiya_info.rot_z[1], script_game.h_car_race[ctrl_id].control_info.tiya_rad[1], 1);
        H_Tiya_Rot_Matrix_Calc(ctrl_id, script_game.h_car_race[ctrl_id].shassi_info.node_now[2], 0, script_game.h_car_race[ctrl_id].tiya_info.rot_z[2], script_game.h_car_race[ctrl_id].control_info.tiya_rad[2], 2);
        H_Tiya_Rot_Matrix_Calc(ctrl_id, script_game.h_car_race[ctrl_id].shassi_info.node_now[3], 0, script_game.h_car_race[ctrl_id].tiya_info.rot_z[3], script_game.h_car_race[ctrl_id].control_info.tiya_rad[3], 3);
        // Matrix4x4 is a struct, so m is a copy of the body matrix. Below, its columns 0, 1 and 2
        // serve as the body's x, y and z axes, and column 3 serves as its origin.
        Matrix4x4 m = script_game.h_car_race[ctrl_id].body_info.m;
        // Half of default_length[1] is the offset along the z axis and half of default_length[0]
        // the offset along x. With lengths {2, 4}, a corner sits 2 units along z and 1 along x
        // from the body origin.
        float temp_val_0 = script_game.h_car_race[ctrl_id].shassi_info.default_length[1] * 0.5f;
        float temp_val_1 = script_game.h_car_race[ctrl_id].shassi_info.default_length[0] * 0.5f;
        Vector3 temp_pos;
        Vector3 temp_pos_0;
        Vector3 temp_pos_1;
        // The second line point sits 0.2 units down the body's y axis from the corner.
        float temp_val_2 = -0.2f;
        float[] temp_val_3 = new float[]{0.0f,0.0f,0.0f,0.0f};
        float temp_val_4 = script_game.h_car_race[ctrl_id].tiya_info.tire_correction_front;
        // Depth of the first line point below the corner: half of tiya_rad, plus the front
        // correction and 1 for tires 0 and 1 only. With tiya_rad 4 and a correction of 0.5, that
        // is 2 + 0.5 + 1 = 3.5 for a front tire and 2 for a rear one.
        temp_val_3[0] = (script_game.h_car_race[ctrl_id].control_info.tiya_rad[0] * 0.5f) + temp_val_4 + 1.0f;
        temp_val_3[1] = (script_game.h_car_race[ctrl_id].control_info.tiya_rad[1] * 0.5f) + temp_val_4 + 1.0f;
        temp_val_3[2] = (script_game.h_car_race[ctrl_id].control_info.tiya_rad[2] * 0.5f);
        temp_val_3[3] = (script_game.h_car_race[ctrl_id].control_info.tiya_rad[3] * 0.5f);
        int i = 0;
        // Corner for tire 0 is the origin plus the +z and +x offsets plus one unscaled y column.
        // Tire 1 flips x, tire 2 flips z and tire 3 flips both.
        temp_pos.x = m[0, 2] * temp_val_0;
        temp_pos.y = m[1, 2] * temp_val_0;
        temp_pos.z = m[2, 2] * temp_val_0;
        temp_pos_0.x = m[0, 3] + temp_pos.x;
        temp_pos_0.y = m[1, 3] + temp_pos.y;
        temp_pos_0.z = m[2, 3] + temp_pos.z;
        temp_pos.x = m[0, 0] * temp_val_1;
        temp_pos.y = m[1, 0] * temp_val_1;
        temp_pos.z = m[2, 0] * temp_val_1;
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1];
        temp_pos.y = m[1, 1];
        temp_pos.z = m[2, 1];
        temp_pos_0 += temp_pos;
        // temp_pos_1 and temp_pos_0 both lie on the line through the corner parallel to the body's
        // y axis, at -0.2 and -temp_val_3 times that axis, so together they define that line for
        // the Math call.
        temp_pos.x = m[0, 1] * temp_val_2;
        temp_pos.y = m[1, 1] * temp_val_2;
        temp_pos.z = m[2, 1] * temp_val_2;
        temp_pos_1 = temp_pos_0 + temp_pos;
        temp_pos.x = m[0, 1] * -temp_val_3[i];
        temp_pos.y = m[1, 1] * -temp_val_3[i];
        temp_pos.z = m[2, 1] * -temp_val_3[i];
        temp_pos_0 += temp_pos;
        // The tire translation is first lowered 0.4 in world y and then read as the point given
        // with the line to CalcLineIlluminantCalc. The returned kpos replaces all three
        // translation components.
        script_game.h_car_race[ctrl_id].tiya_info.m[i][1, 3] -= 0.4f;
        Vector3 temp_pos_2;
        temp_pos_2.x = script_game.h_car_race[ctrl_id].tiya_info.m[i][0, 3];
        temp_pos_2.y = script_game.h_car_race[ctrl_id].tiya_info.m[i][1, 3];
        temp_pos_2.z = script_game.h_car_race[ctrl_id].tiya_info.m[i][2, 3];
        Vector3 kpos;
        script_math.CalcLineIlluminantCalc(temp_pos_2, temp_pos_0, temp_pos_1, out kpos);
        script_game.h_car_race[ctrl_id].tiya_info.m[i][0, 3] = kpos.x;
        script_game.h_car_race[ctrl_id].tiya_info.m[i][1, 3] = kpos.y;
        script_game.h_car_race[ctrl_id].tiya_info.m[i][2, 3] = kpos.z;
        // Keeps tire 0 at least 2 above its grounding node's y; with a grounding y of 10 and
        // kpos.y of 11.5, the result is 12.
        if (script_game.h_car_race[ctrl_id].tiya_info.m[i][1, 3] < script_game.h_car_race[ctrl_id].shassi_info.grounding_node[i].y + 2)
        {
            script_game.h_car_race[ctrl_id].tiya_info.m[i][1, 3] = script_game.h_car_race[ctrl_id].shassi_info.grounding_node[i].y + 2;
        }
        int no_0 = 1;
        temp_pos.x = m[0, 2] * temp_val_0;
        temp_pos.y = m[1, 2] * temp_val_0;
        temp_pos.z = m[2, 2] * temp_val_0;
        temp_pos_0.x = m[0, 3] + temp_pos.x;
        temp_pos_0.y = m[1, 3] + temp_pos.y;
        temp_pos_0.z = m[2, 3] + temp_pos.z;
        // Tire 1 takes the same forward z offset as tire 0 but the opposite x side, so it uses the
        // same front depth formula with its own tiya_rad.
        temp_pos.x = m[0, 0] * -temp_val_1;
        temp_pos.y = m[1, 0] * -temp_val_1;
        temp_pos.z = m[2, 0] * -temp_val_1;
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1];
        temp_pos.y = m[1, 1];
        temp_pos.z = m[2, 1];
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1] * temp_val_2;
        temp_pos.y = m[1, 1] * temp_val_2;
        temp_pos.z = m[2, 1] * temp_val_2;
        temp_pos_1 = temp_pos_0 + temp_pos;
        temp_pos.x = m[0, 1] * -temp_val_3[no_0];
        temp_pos.y = m[1, 1] * -temp_val_3[no_0];
        temp_pos.z = m[2, 1] * -temp_val_3[no_0];
        temp_pos_0 += temp_pos;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_0][1, 3] -= 0.4f;
        Vector3 temp_pos_3;
        temp_pos_3.x = script_game.h_car_race[ctrl_id].tiya_info.m[no_0][0, 3];
        temp_pos_3.y = script_game.h_car_race[ctrl_id].tiya_info.m[no_0][1, 3];
        temp_pos_3.z = script_game.h_car_race[ctrl_id].tiya_info.m[no_0][2, 3];
        Vector3 kpos_0;
        script_math.CalcLineIlluminantCalc(temp_pos_3, temp_pos_0, temp_pos_1, out kpos_0);
        script_game.h_car_race[ctrl_id].tiya_info.m[no_0][0, 3] = kpos_0.x;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_0][1, 3] = kpos_0.y;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_0][2, 3] = kpos_0.z;
        // Indexing grounding_node[no_0] with [1] reads its y through the Vector3 indexer, so this
        // is the same test as for tire 0.
        if (script_game.h_car_race[ctrl_id].tiya_info.m[no_0][1, 3] < script_game.h_car_race[ctrl_id].shassi_info.grounding_node[no_0][1] + 2)
        {
            script_game.h_car_race[ctrl_id].tiya_info.m[no_0][1, 3] = script_game.h_car_race[ctrl_id].shassi_info.grounding_node[no_0][1] + 2;
        }
        int no_1 = 2;
        // Rear corners take -temp_val_0 along z. Tires 2 and 3 get the same lowering and line
        // placement but no grounding clamp.
        temp_pos.x = m[0, 2] * -temp_val_0;
        temp_pos.y = m[1, 2] * -temp_val_0;
        temp_pos.z = m[2, 2] * -temp_val_0;
        temp_pos_0.x = m[0, 3] + temp_pos.x;
        temp_pos_0.y = m[1, 3] + temp_pos.y;
        temp_pos_0.z = m[2, 3] + temp_pos.z;
        temp_pos.x = m[0, 0] * temp_val_1;
        temp_pos.y = m[1, 0] * temp_val_1;
        temp_pos.z = m[2, 0] * temp_val_1;
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1];
        temp_pos.y = m[1, 1];
        temp_pos.z = m[2, 1];
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1] * temp_val_2;
        temp_pos.y = m[1, 1] * temp_val_2;
        temp_pos.z = m[2, 1] * temp_val_2;
        temp_pos_1 = temp_pos_0 + temp_pos;
        temp_pos.x = m[0, 1] * -temp_val_3[no_1];
        temp_pos.y = m[1, 1] * -temp_val_3[no_1];
        temp_pos.z = m[2, 1] * -temp_val_3[no_1];
        temp_pos_0 += temp_pos;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_1][1, 3] -= 0.4f;
        Vector3 temp_pos_4;
        temp_pos_4.x = script_game.h_car_race[ctrl_id].tiya_info.m[no_1][0, 3];
        temp_pos_4.y = script_game.h_car_race[ctrl_id].tiya_info.m[no_1][1, 3];
        temp_pos_4.z = script_game.h_car_race[ctrl_id].tiya_info.m[no_1][2, 3];
        Vector3 kpos_1;
        script_math.CalcLineIlluminantCalc(temp_pos_4, temp_pos_0, temp_pos_1, out kpos_1);
        script_game.h_car_race[ctrl_id].tiya_info.m[no_1][0, 3] = kpos_1.x;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_1][1, 3] = kpos_1.y;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_1][2, 3] = kpos_1.z;
        // Tire 3 is the rear corner on the -x side, so both body offsets are negated.
        int no_2 = 3;
        temp_pos.x = m[0, 2] * -temp_val_0;
        temp_pos.y = m[1, 2] * -temp_val_0;
        temp_pos.z = m[2, 2] * -temp_val_0;
        temp_pos_0.x = m[0, 3] + temp_pos.x;
        temp_pos_0.y = m[1, 3] + temp_pos.y;
        temp_pos_0.z = m[2, 3] + temp_pos.z;
        temp_pos.x = m[0, 0] * -temp_val_1;
        temp_pos.y = m[1, 0] * -temp_val_1;
        temp_pos.z = m[2, 0] * -temp_val_1;
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1];
        temp_pos.y = m[1, 1];
        temp_pos.z = m[2, 1];
        temp_pos_0 += temp_pos;
        temp_pos.x = m[0, 1] * temp_val_2;
        temp_pos.y = m[1, 1] * temp_val_2;
        temp_pos.z = m[2, 1] * temp_val_2;
        temp_pos_1 = temp_pos_0 + temp_pos;
        temp_pos.x = m[0, 1] * -temp_val_3[no_2];
        temp_pos.y = m[1, 1] * -temp_val_3[no_2];
        temp_pos.z = m[2, 1] * -temp_val_3[no_2];
        temp_pos_0 += temp_pos;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_2][1, 3] -= 0.4f;
        Vector3 temp_pos_5;
        temp_pos_5.x = script_game.h_car_race[ctrl_id].tiya_info.m[no_2][0, 3];
        temp_pos_5.y = script_game.h_car_race[ctrl_id].tiya_info.m[no_2][1, 3];
        temp_pos_5.z = script_game.h_car_race[ctrl_id].tiya_info.m[no_2][2, 3];
        Vector3 kpos_2;
        script_math.CalcLineIlluminantCalc(temp_pos_5, temp_pos_0, temp_pos_1, out kpos_2);
        script_game.h_car_race[ctrl_id].tiya_info.m[no_2][0, 3] = kpos_2.x;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_2][1, 3] = kpos_2.y;
        script_game.h_car_race[ctrl_id].tiya_info.m[no_2][2, 3] = kpos_2.z;
    }

    /// <summary>
    /// Works on a local copy of the chassis matrix and writes pos raised by rad into that copy's
    /// translation column. It then copies only columns 0 to 2, including their bottom row, into
    /// tiya_info.m[tiya_id]. The tire takes the chassis orientation, and its own column 3 is left
    /// as it was.
    /// </summary>
    void H_Tiya_Rot_Matrix_Calc(int ctrl_id, Vector3 pos, float rot_y, float rot_z, float rad, int tiya_id)
    {
        Matrix4x4 m = script_game.h_car_race[ctrl_id].shassi_info.m;

        pos.y += rad;
        m[0, 3] = pos.x;
        m[1, 3] = pos.y;
        m[2, 3] = pos.z;
        m[3, 3] = 1;

        // Each block copies one full column, so the tire's x, y and z axes match the chassis
        // exactly.
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][0, 0] = m[0, 0];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][1, 0] = m[1, 0];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][2, 0] = m[2, 0];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][3, 0] = m[3, 0];

        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][0, 1] = m[0, 1];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][1, 1] = m[1, 1];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][2, 1] = m[2, 1];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][3, 1] = m[3, 1];

        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][0, 2] = m[0, 2];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][1, 2] = m[1, 2];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][2, 2] = m[2, 2];
        script_game.h_car_race[ctrl_id].tiya_info.m[tiya_id][3, 2] = m[3, 2];
    }
}
