/*
 * Copies one car's shape figures out of the hd_table on the main camera into nine out parameters:
 * tire sizes, chassis height, turning radius, width, wheelbase and wall-hit box sizes. Awake must
 * have run first, since it is what fetches that table.
 */
using UnityEngine;

public class hd_car_formation : MonoBehaviour {

	private hd_table					script_table;

	public hd_car_formation(){
	}

	// Use this for initialization
	private void Awake () {

		script_table = Camera.mainCamera.GetComponent<hd_table>();
	}
	
	//フォーメーション
		//車両のタイヤの直径
		//車両の底の高さ
		//車両の旋回半径の最少点
		//車両の大きさ
		//車両の壁ヒット大きさ（縦、高さ、奥行）
	public void CarRaceCarFormationTblGet( int ctrl_id, out float tire_b, out float tire_f, out float chassi_up_len, out float minimum_turning_rad, out float shassi_width, out float shassi_wheelbase, out float shassi_hit_wall_box_w,	out float shassi_hit_wall_box_hf, out float shassi_hit_wall_box_hb ){
		// ctrl_id indexes h_car_formation_tbl directly, and each field is copied unchanged.
		tire_b					=	script_table.h_car_formation_tbl[ctrl_id].tire_back;
		tire_f					=	script_table.h_car_formation_tbl[ctrl_id].tire_front;
		chassi_up_len			=	script_table.h_car_formation_tbl[ctrl_id].chassi_up_length;
		minimum_turning_rad		=	script_table.h_car_formation_tbl[ctrl_id].minimum_turning_radius;
		shassi_width			=	script_table.h_car_formation_tbl[ctrl_id].shassi_width;
		shassi_wheelbase		=	script_table.h_car_formation_tbl[ctrl_id].shassi_wheelbase;
		shassi_hit_wall_box_w	=	script_table.h_car_formation_tbl[ctrl_id].shassi_hit_wall_box_w;
		shassi_hit_wall_box_hf	=	script_table.h_car_formation_tbl[ctrl_id].shassi_hit_wall_box_hf;
		shassi_hit_wall_box_hb	=	script_table.h_car_formation_tbl[ctrl_id].shassi_hit_wall_box_hb;
	}
}
