/*
 * Builds one flat, translucent black quad per displayed car into this object's mesh as a drop
 * shadow. Awake fetches GameModeGame from the object named ScriptGame and makes sure the
 * MeshFilter has a mesh. Calc then clears that mesh and refills it from each car's four
 * shadow_node corners. Calc must run after Awake, and the mesh holds only the cars whose disp_flg
 * is true at the time of the call.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	private GameModeGame script_game;

	public Shadow(){
	}

	private void Awake(){
		script_game		= GameObject.Find("ScriptGame").GetComponent<GameModeGame>(); 
		if ( ( (MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh == null ) {
			( (MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		}
	}

	public void Calc( ){
		//バーチャル影の作成
		int i;
		Vector3  vct3;
		Vector4 vct4;
		int disp_car = 0;
		Mesh mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		mesh.Clear ();

		// The first pass only counts displayed cars, so every array can be sized exactly: 4
		// vertices and 6 triangle indices per car. For example, 3 cars give 12 and 18.
		for( i = 0; i < (int)GameModeGame.H_CAR_RACE_CTRL.MAX; i++){
			if(script_game.h_car_race[i].disp_flg == true){
				disp_car++;
			}
		}
		Vector3[] node_array = new Vector3[disp_car*4];
		Vector3[] normal_array = new Vector3[disp_car*4];
		Vector4[] tangent_array = new Vector4[disp_car*4];
		Color[] color_array = new Color[disp_car*4];
		Vector2[] UV_array = new Vector2[disp_car*4];
		int[] face_array = new int[disp_car*2*3];

		vct3.x= 0.0f;		//ｘ軸法線
		vct3.y= 1.0f;		//ｙ軸法線
		vct3.z= 0.0f;		//ｚ軸法線
		vct4.x= 0.0f;		
		vct4.y= 0.0f;		
		vct4.z= 1.0f;		
		vct4.w= 1.0f;		
		// The counter is reused as the write position, so the second loop must apply the same
		// disp_flg test as the first, or the arrays will not line up.
		disp_car = 0;

		for(i = 0; i < (int)GameModeGame.H_CAR_RACE_CTRL.MAX; i++){
			// The 0.6 lift is written into the car's own shadow_node array, so those corners stay
			// raised after Calc returns.
			if(script_game.h_car_race[i].disp_flg == true){

				//影を少し上げる
				script_game.h_car_race[i].shassi_info.shadow_node[0].y += 0.6f;
				script_game.h_car_race[i].shassi_info.shadow_node[1].y += 0.6f;
				script_game.h_car_race[i].shassi_info.shadow_node[2].y += 0.6f;
				script_game.h_car_race[i].shassi_info.shadow_node[3].y += 0.6f;


				//1台分のバーチャル影の作成
				node_array[disp_car*4]=script_game.h_car_race[i].shassi_info.shadow_node[2];
				// Corners are stored in the order 2, 3, 0, 1. With the faces below, this gives
				// triangles (2,0,3) and (0,1,3) in shadow_node numbering, and UV (0,0) lands on
				// corner 2.
				node_array[disp_car*4+1]=script_game.h_car_race[i].shassi_info.shadow_node[3];
				node_array[disp_car*4+2]=script_game.h_car_race[i].shassi_info.shadow_node[0];
				node_array[disp_car*4+3]=script_game.h_car_race[i].shassi_info.shadow_node[1];

				normal_array[disp_car*4]=vct3;
				normal_array[disp_car*4+1]=vct3;
				normal_array[disp_car*4+2]=vct3;
				normal_array[disp_car*4+3]=vct3;

				// １次接線ベクトル
				tangent_array[disp_car*4]=vct4;
				tangent_array[disp_car*4+1]=vct4;
				tangent_array[disp_car*4+2]=vct4;
				tangent_array[disp_car*4+3]=vct4;

				//色、UV
				color_array[disp_car*4]=new Color(0.0f,0.0f,0.0f,0.2f);
				color_array[disp_car*4+1]=new Color(0.0f,0.0f,0.0f,0.2f);
				color_array[disp_car*4+2]=new Color(0.0f,0.0f,0.0f,0.2f);
				color_array[disp_car*4+3]=new Color(0.0f,0.0f,0.0f,0.2f);
				UV_array[disp_car*4]=new Vector2(0.0f,0.0f);
				UV_array[disp_car*4+1]=new Vector2(1.0f,0.0f);
				UV_array[disp_car*4+2]=new Vector2(0.0f,1.0f);
				UV_array[disp_car*4+3]=new Vector2(1.0f,1.0f);


				//face
				face_array[disp_car*6]=disp_car*4;
				// Indices are filled out of order to set the winding: the two triangles are
				// (0,2,1) and (2,3,1), relative to the quad's first vertex.
				face_array[disp_car*6+2]=disp_car*4+1;
				face_array[disp_car*6+1]=disp_car*4+2;
				face_array[disp_car*6+3]=disp_car*4+2;
				face_array[disp_car*6+5]=disp_car*4+1;
				face_array[disp_car*6+4]=disp_car*4+3;
				disp_car++;
			}
		}
		mesh.vertices=node_array;
		mesh.normals=normal_array;
		mesh.tangents=tangent_array;
		mesh.triangles=face_array;
		mesh.colors=color_array;
		mesh.uv=UV_array;
	}
}
