/*
 * Raycast helpers for ground and wall contact. EzHitGroundHeightGet casts onto layer 9 for ground
 * height, normal and a surface kind taken from the collider's tag. EzHitWallAndLineCrossGet casts
 * along a segment onto layer 8 and reports the wall point, normal and a vertex of the hit
 * triangle. EzHitWallAndCarPushBack uses it to move a car's new position back out of a wall it
 * crossed.
 */
using UnityEngine;

public class hd_ez_hit : MonoBehaviour {

	public enum	H_EZ_HIT_CTRL {
		/// <summary>
		/// Number of controlled entries; hd_ez_path_center sizes its per-car table by it.
		/// </summary>
		MAX						= 6,
	}

	private Math 						script_math;
	private Ray							tmp_arm_wall_hit_check_ray;

	public hd_ez_hit(){
	}

	// Use this for initialization
	private void Awake () {
		script_math = Camera.mainCamera.GetComponent<Math>();
	}

	//高さ、法線取得
    public bool EzHitGroundHeightGet( int ctrl_id, int tire_id, Vector3 pos, out float dst_plate_y, out Vector3 dst_nml, out int attr_id ){
		RaycastHit						h;
		bool							bl_ret = false;
		int								ground_layer;
		Vector3							l_vct0,l_vct1,l_vct2;
		float							l_len;

		// Outputs default to height 0, an upward normal and attribute 0, which is what the caller
		// gets when nothing is hit.
		dst_plate_y					=	0.0f;
		dst_nml.x					=	0.0f;
		dst_nml.y					=	1.0f;
		dst_nml.z					=	0.0f;
		attr_id						=	0;

		l_vct1						=	pos;

		l_vct0						=	l_vct1;
		l_vct0.y					=	l_vct0.y + 35.0f;

		l_vct2						=	script_math.CalcLineDirection( l_vct0,l_vct1 );
		l_len						=	script_math.CalcLength3d( l_vct0,l_vct1 );

		tmp_arm_wall_hit_check_ray.direction	= l_vct2;
		tmp_arm_wall_hit_check_ray.origin		= l_vct0;

		ground_layer				=	( 1 << 9 );

		// The ray starts 35 above pos, and its length is fixed at 80 rather than taken from l_len.
		bl_ret = Physics.Raycast( tmp_arm_wall_hit_check_ray, out h, 80.0f, ground_layer );
		if ( bl_ret == true ) {
			dst_plate_y				=	h.point.y;
			dst_nml					=	h.normal;

			// Tag "dirt" gives attribute 1 and "siba" gives 2; any other tag keeps 0.
			if ( h.collider.gameObject.tag == "dirt" ) {
				attr_id				= 1;
			}
			else if ( h.collider.gameObject.tag == "siba" ) {
					attr_id			= 2;
			}
		}
		return bl_ret;
    }

	//クロス座標取得
	public bool EzHitWallAndLineCrossGet( int ctrl_id, Vector3 v0, Vector3 v1, out Vector3 dst_cross, out Vector3 dst_nml, out Vector3 dst_node ){
		short							i;
		RaycastHit						h;
		bool							bl_ret = false;
		MeshCollider					c;
		Mesh							m;
		Vector3[]						v;
		int[]							t;
		Transform						tr;
		int								wall_layer;
		Vector3							l_vct0;
		float							l_len;

		l_vct0						=	script_math.CalcLineDirection( v0,v1 );
		l_len						=	script_math.CalcLength3d( v0,v1 );

		tmp_arm_wall_hit_check_ray.direction	= l_vct0;
		tmp_arm_wall_hit_check_ray.origin		= v0;

		wall_layer					= ( 1 << 8 );

		bl_ret = Physics.Raycast( tmp_arm_wall_hit_check_ray, out h, l_len, wall_layer );

		dst_cross.x					=	0.0f;
		dst_cross.y					=	0.0f;
		dst_cross.z					=	0.0f;
		dst_nml.x					=	0.0f;
		dst_nml.y					=	0.0f;
		dst_nml.z					=	0.0f;
		dst_node.x					=	0.0f;
		dst_node.y					=	0.0f;
		dst_node.z					=	0.0f;

		if ( bl_ret == true ) {
			dst_cross					= h.point;
			dst_nml						= h.normal;

			// dst_node is filled only for a MeshCollider with a shared mesh: it is the first
			// vertex of the hit triangle, converted to world space. For other colliders it stays
			// zero.
			c = h.collider as MeshCollider;
			if ( c != null && c.sharedMesh != null ) {
				m = c.sharedMesh;
				v = m.vertices;
				t = m.triangles;
				Vector3 p0 = v[ t[h.triangleIndex * 3 + 0] ];

				tr = h.collider.transform;
				dst_node = tr.TransformPoint(p0);
			}
		}
		return bl_ret;
	}

	//壁との衝突検知＆押し戻し
	public bool EzHitWallAndCarPushBack( int ctrl_id, Vector3 pos_now, Vector3 pos_old, out Vector3 dst, out Vector3 nml ){
		int							i;
		Vector3						l_vct1,l_vct2,l_a,l_b,l_nodecheck,l_nml;
		float						l_len;
     	bool						bl_ret = false;
		int							tmp_check_count = 2;

		dst.x	=	0.0f;
		dst.y	=	0.0f;
		dst.z	=	0.0f;
		nml.x	=	0.0f;
		nml.y	=	0.0f;
		nml.z	=	0.0f;

		l_vct1	=	pos_now;
		l_vct2	=	pos_old;

		if ( EzHitWallAndLineCrossGet( ctrl_id, l_vct2, l_vct1,out l_a,out l_nml,out l_nodecheck ) == true) {
			bl_ret 	=	true;
			// The wall normal is flattened to the horizontal, so the push moves the car only in x
			// and z. The push length is the point's distance from the wall plane plus a 0.1
			// margin.
			nml		=	l_nml;
			nml.y	=	0.0f;
			l_len = script_math.CalcPointPlateLength( l_vct1, l_nodecheck, nml ) + 0.1f; 
			l_vct1.x += nml.x * l_len;
			l_vct1.z += nml.z * l_len;

			// Up to two re-checks from pos_old to the pushed point catch a push into another wall;
			// the margin becomes 0.12, then 1.12.
			for( i=0 ; i<tmp_check_count ; ++i ){
				if ( EzHitWallAndLineCrossGet( ctrl_id, l_vct2, l_vct1, out l_a, out l_nml, out l_nodecheck ) == true) {			
					nml		=	l_nml;
					nml.y	=	0.0f;
					l_len = script_math.CalcPointPlateLength( l_vct1, l_nodecheck, nml ) + (0.12f + i); 
					l_vct1.x += nml.x * l_len;
					l_vct1.z += nml.z * l_len;
				}
			}
		}
		// dst is a correction offset (pushed minus original position, x and z only), not a
		// position. It is zero when no wall was crossed.
		dst.x =  -(pos_now.x - l_vct1.x);
		dst.y =  0.0f;
		dst.z =  -(pos_now.z - l_vct1.z);

		return bl_ret;
	}

}
