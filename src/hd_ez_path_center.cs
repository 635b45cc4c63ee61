/*
 * Holds per-car road-centre distances and a pool of overlapping-road records. h_path_center is
 * indexed by path type and car, 3 by 6 entries. Awake gives each of the 6 duplication records its
 * own four-element node array. EzPathCenterDistanceSet only stores the previous-frame distance.
 */
using UnityEngine;

public class hd_ez_path_center : MonoBehaviour {
	public enum H_PATH_TYPE {	//フォーメーションタイプ
		REGULAR					=	0,	//通常走行タイプ
		OPPOSITE_1				=	1,	//対向走行タイプ１ Zの＋方向に走行
		OPPOSITE_2				=	2,	//対向走行タイプ２ Zの−方向に走行
		MAX						=	3,
	}

	public enum H_PLATE_DUPLICATION {	//重複している中央路面情報配列最大数
		MAX						=	6,
	}

	public struct H_PATH_CENTER {	//路面中央位置情報
		public float		distance_now;	//このフレームの距離
		public float		distance_old;	//１フレーム前の距離
	}

	public struct H_PATH_DUPLICZTION {	//重複中央路面情報
		public int			line_id;				//線のID
		public float		distance;				//どのくらい乗っているか	
													//	０．左壁上
													//	０．１～０．８
													//	０．９右壁上
		public float		wall_left_length;
		public float		wall_right_length;
		public int			center_line_which_side;	//線の中央線上にあるか
		public float		rot;					//その線の向き
		public int			lane;					//その線の番号
		public float		center_line_length;

		public Vector3[]	node;
	}

	private hd_ez_hit 	script_ez_hit;
	H_PATH_CENTER[,]	h_path_center = new H_PATH_CENTER[(int)H_PATH_TYPE.MAX, (int)hd_ez_hit.H_EZ_HIT_CTRL.MAX];
	H_PATH_DUPLICZTION[]	h_path_duplicztion	=	new H_PATH_DUPLICZTION[(int)H_PLATE_DUPLICATION.MAX];

	public hd_ez_path_center(){
	}
	
	// Use this for initialization
	private void Awake () {
		int		i;

		script_ez_hit = Camera.mainCamera.GetComponent<hd_ez_hit>();

		for ( i=0; i<(int)H_PLATE_DUPLICATION.MAX; ++i ){
			// Assigning through the element works because h_path_duplicztion is an array of
			// structs, changed in place.
			h_path_duplicztion[i].node				=	new Vector3[4];
		}
	}

	//00	フレーム前距離記憶処理
	public void EzPathCenterDistanceSet( int type, int ctrl_id, float distance ){
		// type must be below 3 and ctrl_id below 6 to fit h_path_center; distance_now is left
		// untouched.
		h_path_center[type, ctrl_id].distance_old	=	distance;
	}

}
