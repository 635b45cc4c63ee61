using UnityEngine;

/// <summary>
/// The game's maths helpers, on the main camera. Lengths are in the course's units, angles in
/// degrees; "2d" works on the x/z plane.
/// </summary>
public class Math : MonoBehaviour
{
	//サインテーブル（1度刻み、361個目は0度と同じ値）
	private float[] sin_tbl = new float[361];

	/// <summary>
	/// The course unit is 10 cm. CalcSpeed_2_LengthGet gives centimetres a frame, which the callers
	/// scale by 0.1 into course units; CalcLength_2_SpeedGet takes metres a frame, which the callers
	/// make by scaling course units by 0.1. So CalcLength_2_SpeedGet(CalcSpeed_2_LengthGet(k) * 0.1
	/// * 0.1) is k again.
	/// </summary>
	private const float KM_H_2_CM_PER_SEC = 100000.0f / 3600.0f;
	private const float KM_H_2_M_PER_SEC = 1000.0f / 3600.0f;

	/// <summary>
	/// CalcMinimumTurningFrameRadius counts its frames at the car engine's 30 fps (H_FRAME_RATE).
	/// </summary>
	private const int TURNING_FRAME_RATE = 30;

	public Math(){
		for(int i = 0; i <= 360; i++){
			sin_tbl[i] = (float)System.Math.Sin(i * Mathf.Deg2Rad);
		}
	}

	// Rotation of m's 3x3 part (its columns are the turned x, y and z axes; m[row, col]).
	public Quaternion Matrix2Quaternion(Matrix4x4 m){
		float x, y, z, w;
		float trace = m[0, 0] + m[1, 1] + m[2, 2];
		if(trace > 0.0f){
			float s = (float)System.Math.Sqrt(trace + 1.0f) * 2.0f;
			w = 0.25f * s;
			x = (m[2, 1] - m[1, 2]) / s;
			y = (m[0, 2] - m[2, 0]) / s;
			z = (m[1, 0] - m[0, 1]) / s;
		}else if(m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2]){
			float s = (float)System.Math.Sqrt(1.0f + m[0, 0] - m[1, 1] - m[2, 2]) * 2.0f;
			w = (m[2, 1] - m[1, 2]) / s;
			x = 0.25f * s;
			y = (m[0, 1] + m[1, 0]) / s;
			z = (m[0, 2] + m[2, 0]) / s;
		}else if(m[1, 1] > m[2, 2]){
			float s = (float)System.Math.Sqrt(1.0f + m[1, 1] - m[0, 0] - m[2, 2]) * 2.0f;
			w = (m[0, 2] - m[2, 0]) / s;
			x = (m[0, 1] + m[1, 0]) / s;
			y = 0.25f * s;
			z = (m[1, 2] + m[2, 1]) / s;
		}else{
			float s = (float)System.Math.Sqrt(1.0f + m[2, 2] - m[0, 0] - m[1, 1]) * 2.0f;
			w = (m[1, 0] - m[0, 1]) / s;
			x = (m[0, 2] + m[2, 0]) / s;
			y = (m[1, 2] + m[2, 1]) / s;
			z = 0.25f * s;
		}
		float n = (float)System.Math.Sqrt(x * x + y * y + z * z + w * w);
		if(n == 0.0f || float.IsNaN(n)){
			return Quaternion.identity;
		}
		return new Quaternion(x / n, y / n, z / n, w / n);
	}

	//--------------------------------------------------------------------------------------------
	//補間・スケール
	//--------------------------------------------------------------------------------------------

	// offset + amplitude * sin(deg): from the 1-degree table, linearly between its entries. deg
	// may be any value.
	public float CalcSinTblGet(float offset, float amplitude, float deg){
		float d = deg - (float)System.Math.Floor(deg / 360.0f) * 360.0f;
		int i = (int)d;
		if(i >= 360){
			i = 359;
		}
		float s = sin_tbl[i] + (sin_tbl[i + 1] - sin_tbl[i]) * (d - i);
		return offset + amplitude * s;
	}

	// Moves cur toward target by the share rate of the gap: cur - (cur - target) * rate. The share
	// is clamped to 0..1, so a rate of 1 or more (14.43 for the pad, 100 for the tilt) reaches the
	// target at once instead of overshooting, and no rate makes it diverge.
	public float CalcTraceIdast1dCalc(float cur, float target, float rate){
		if(rate > 1.0f){
			rate = 1.0f;
		}else if(rate < 0.0f){
			rate = 0.0f;
		}
		return cur - ((cur - target) * rate);
	}

	// v on a src_scale range mapped onto a dst_scale range, not clamped.
	public float CalcReducedScaleChangeNoLimit(float src_scale, float dst_scale, float v){
		return v * dst_scale / src_scale;
	}

	// Centimetres covered in one frame at km_h, at frame_rate frames a second, times scale.
	public float CalcSpeed_2_LengthGet(float km_h, float scale, int frame_rate){
		return km_h * KM_H_2_CM_PER_SEC / frame_rate * scale;
	}

	// km/h from the metres covered in one frame, at frame_rate frames a second, over scale.
	public float CalcLength_2_SpeedGet(float length, float scale, int frame_rate){
		return length * frame_rate / KM_H_2_M_PER_SEC / scale;
	}

	// The largest heading change in one frame (degrees) for a car at speed_km_h that turns no
	// tighter than minimum_turning_radius (course units): the arc of one frame's travel on that
	// circle.
	public float CalcMinimumTurningFrameRadius(float speed_km_h, float minimum_turning_radius){
		float length = CalcSpeed_2_LengthGet(speed_km_h, 1.0f, TURNING_FRAME_RATE) * 0.1f;
		return length / minimum_turning_radius * Mathf.Rad2Deg;
	}

	// 0 at lo km/h or below, 1 at hi km/h or above, linear between.
	public float CalcSpeedChangeRate(float speed_km_h, float hi, float lo){
		float rate = (speed_km_h - lo) / (hi - lo);
		if(rate < 0.0f){
			rate = 0.0f;
		}else if(rate > 1.0f){
			rate = 1.0f;
		}
		return rate;
	}

	// Spin of a wheel of radius that rolls distance, in degrees.
	public float CalcSpeedCircleRotGet(float distance, float radius){
		return distance / radius * Mathf.Rad2Deg;
	}

	// Steering multiplier for the input: rate_center with no input, falling to rate_side at the
	// limit (and beyond) along t^rate_lr, with t = |input| / limit taken in resolution steps.
	public float CalcCurveRateChange(int resolution, float limit, float rate_lr, float rate_center, float rate_side, float input){
		float t = Mathf.Abs(input) / limit;
		if(t > 1.0f){
			t = 1.0f;
		}
		t = (float)System.Math.Floor(t * resolution) / resolution;
		return rate_center + (rate_side - rate_center) * (float)System.Math.Pow(t, rate_lr);
	}

	//--------------------------------------------------------------------------------------------
	//角度
	//--------------------------------------------------------------------------------------------

	// -180 < result <= 180, e.g. 340 -> -20.
	public float CalcAngleNormalize180(float deg){
		float d = deg - (float)System.Math.Floor(deg / 360.0f) * 360.0f;
		if(d > 180.0f){
			d -= 360.0f;
		}
		return d;
	}

	// b is unwrapped to within 180 of a and then pulled toward a by rate (0 only unwraps); a
	// stays as it is.
	public void CalcNearRotGet(float a, float b, float rate, out float a_out, out float b_out){
		float near_b = a + CalcAngleNormalize180(b - a);
		a_out = a;
		b_out = near_b + (a - near_b) * rate;
	}

	// p turned about center around the y axis by deg - 90, as the engine turns (+z toward +x):
	// the callers count 90 as no turn (the chase camera turns its backward vector by 90 less the
	// slide, and the car's heading rot faces the engine's yaw rot + 90).
	public void CalcRot360(Vector3 center, Vector3 p, float deg, out Vector3 r){
		float rad = (deg - 90.0f) * Mathf.Deg2Rad;
		float s = (float)System.Math.Sin(rad);
		float c = (float)System.Math.Cos(rad);
		float x = p.x - center.x;
		float z = p.z - center.z;
		r.x = center.x + x * c + z * s;
		r.y = p.y;
		r.z = center.z - x * s + z * c;
	}

	// Angle at vertex between the ways to a and b, 0..180 (always positive).
	public float CalcAngleVector(Vector3 a, Vector3 vertex, Vector3 b){
		return CalcAngleVector2(a - vertex, b - vertex);
	}

	// Angle between two directions, 0..180.
	public float CalcAngleVector2(Vector3 a, Vector3 b){
		float d = Vector3.Dot(Vector3.Normalize(a), Vector3.Normalize(b));
		return (float)System.Math.Acos(Mathf.Clamp(d, -1.0f, 1.0f)) * Mathf.Rad2Deg;
	}

	// How square the direction meets the normal: 1 head-on, 0 glancing.
	public float CalcAngleVectorRate(Vector3 a, Vector3 b){
		return Mathf.Abs(Vector3.Dot(Vector3.Normalize(a), Vector3.Normalize(b)));
	}

	// Ackermann steering: the largest angles of the inner and outer front wheels for the
	// minimum turning radius (measured at the car's centre line).
	public void CalcTireMaxSliceAngle(int mode, float wheelbase, float width, float minimum_turning_radius, out float inside_deg, out float outside_deg){
		inside_deg = (float)System.Math.Atan2(wheelbase, minimum_turning_radius - width * 0.5f) * Mathf.Rad2Deg;
		outside_deg = (float)System.Math.Atan2(wheelbase, minimum_turning_radius + width * 0.5f) * Mathf.Rad2Deg;
	}

	//--------------------------------------------------------------------------------------------
	//ベクトル・距離
	//--------------------------------------------------------------------------------------------

	public bool TBfloatEqual(float a, float b){
		return Mathf.Abs(a - b) < 0.00001f;
	}

	public float CalcPOW(float v){
		return v * v;
	}

	public float CalcVectorLength2d(float x, float y){
		return (float)System.Math.Sqrt(x * x + y * y);
	}

	// Length on x/z, e.g. (4,0,3) -> 5.
	public float CalcVectorSize2d(Vector3 v){
		return CalcVectorLength2d(v.x, v.z);
	}

	// Cuts the caller's v to max in length.
	public void CalcVectorLimit(ref Vector3 v, float max){
		if(v.magnitude > max){
			v = Vector3.Normalize(v) * max;
		}
	}

	public void CalcVectorAve(Vector3 a, Vector3 b, out Vector3 avg){
		avg = Vector3.Normalize(a + b);
	}

	// dst = v1 * t + v2 * (1 - t), as sceVu0InterVector.
	public void CalcVu0InterVector(out Vector3 dst, Vector3 v1, Vector3 v2, float t){
		dst = v1 * t + v2 * (1.0f - t);
	}

	public float CalcLength2d(Vector3 a, Vector3 b){
		return CalcVectorLength2d(b.x - a.x, b.z - a.z);
	}

	public float CalcLength3d(Vector3 a, Vector3 b){
		return (b - a).magnitude;
	}

	public bool CalcLengthIn2d(Vector3 a, Vector3 b, float r){
		return CalcLength2d(a, b) < r;
	}

	// Unit direction from one point to the other.
	public Vector3 CalcLineDirection(Vector3 from, Vector3 to){
		return Vector3.Normalize(to - from);
	}

	//--------------------------------------------------------------------------------------------
	//線・面・三角形
	//--------------------------------------------------------------------------------------------

	// Distance on x/z from p to the line through a and b.
	public float CalcPointLineLength2d(Vector3 a, Vector3 b, Vector3 p){
		float len = CalcLength2d(a, b);
		if(len == 0.0f){
			return CalcLength2d(a, p);
		}
		return Mathf.Abs(LineSide2d(p.x, p.z, a.x, a.z, b.x, b.z)) / len;
	}

	// Side of the line a->b that p is on, on x/z: 1 to the left (counter-clockwise seen from +y),
	// -1 to the right, 0 on it.
	public int CalcLineWrongSideOut2d(float px, float pz, float ax, float az, float bx, float bz){
		float side = LineSide2d(px, pz, ax, az, bx, bz);
		if(side > 0.0f){
			return 1;
		}
		if(side < 0.0f){
			return -1;
		}
		return 0;
	}

	private float LineSide2d(float px, float pz, float ax, float az, float bx, float bz){
		return (bx - ax) * (pz - az) - (bz - az) * (px - ax);
	}

	// Foot of the perpendicular from p onto the line through a and b.
	public void CalcLineIlluminantCalc(Vector3 p, Vector3 a, Vector3 b, out Vector3 foot){
		Vector3 ab = b - a;
		float len2 = Vector3.Dot(ab, ab);
		foot = len2 == 0.0f ? a : a + ab * (Vector3.Dot(p - a, ab) / len2);
	}

	// How far p must move along the normal to reach the plane: positive when p is behind it,
	// e.g. 0.5 behind gives 0.5.
	public float CalcPointPlateLength(Vector3 p, Vector3 plane_point, Vector3 plane_nml){
		return Vector3.Dot(plane_point - p, Vector3.Normalize(plane_nml));
	}

	// p projected onto the plane.
	public void CalcPlateNodePerpendicular(Vector3 p, out Vector3 foot, Vector3 plane_point, Vector3 plane_nml){
		Vector3 n = Vector3.Normalize(plane_nml);
		foot = p + n * Vector3.Dot(plane_point - p, n);
	}

	// Unit normal of the triangle a, b, c; clockwise seen from the front, as the engine's faces.
	public void CalcTriangleNormal(Vector3 a, Vector3 b, Vector3 c, out Vector3 n){
		n = Vector3.Normalize(Vector3.Cross(b - a, c - a));
	}

	// 1 when p is on the normal's side of the plane (or on it), -1 behind it.
	public int CalcTriangle3DWrongSideOutNormal(Vector3 plane_point, Vector3 p, Vector3 plane_nml){
		return Vector3.Dot(p - plane_point, plane_nml) >= 0.0f ? 1 : -1;
	}

	//--------------------------------------------------------------------------------------------
	//剛体
	//--------------------------------------------------------------------------------------------

	public void CalcRigidCenter(Vector3 n0, Vector3 n1, Vector3 n2, Vector3 n3, out Vector3 c){
		c = (n0 + n1 + n2 + n3) * 0.25f;
	}

	// The point at rate along the car from the front pair's middle (0) to the rear pair's (1).
	public void CalcRigidOnlineCenterGravity(Vector3 n0, Vector3 n1, Vector3 n2, Vector3 n3, float rate, out Vector3 g){
		Vector3 front = (n0 + n1) * 0.5f;
		Vector3 rear = (n2 + n3) * 0.5f;
		g = front + (rear - front) * rate;
	}

	// How far that point moves for a change of rate_delta: a length, never negative (the caller
	// sets the sign by which way the rate went).
	public float CalcRigidOnlineCenterGravityLength(Vector3 n0, Vector3 n1, Vector3 n2, Vector3 n3, float rate_delta){
		return Mathf.Abs(rate_delta) * CalcLength3d((n0 + n1) * 0.5f, (n2 + n3) * 0.5f);
	}

	// Sets the caller's a and b rest_length apart on x/z about their middle.
	public void CalcNodeEqualization_2_2d(ref Vector3 a, ref Vector3 b, float rest_length){
		float len = CalcLength2d(a, b);
		if(len == 0.0f){
			return;
		}
		float k = (len - rest_length) * 0.5f / len;
		float dx = (b.x - a.x) * k;
		float dz = (b.z - a.z) * k;
		a.x += dx;
		a.z += dz;
		b.x -= dx;
		b.z -= dz;
	}

	// Moves node toward length from anchor, along their line. rate is the softness: 1 puts the
	// node there at once, and rate r covers 1/r of the way.
	public void CalcNodeEqualizationSoft(Vector3 node, Vector3 anchor, float length, float rate, out Vector3 node_out, out Vector3 anchor_out){
		Vector3 target = anchor + CalcLineDirection(anchor, node) * length;
		node_out = node + (target - node) / rate;
		anchor_out = anchor;
	}

	// Gravity (scale down the y axis) split along the body's front axis and its side axis, the
	// one square to the front and up axes: each dot is the slope along that axis (positive when
	// it points downhill, 0 on the flat), each slide the pull along it, and front_length the
	// length of the front pull.
	public void CalcSlopeSlideVector(Vector3 pos, Vector3 front, Vector3 up, float scale, out float front_dot, out float side_dot, out Vector3 front_slide, out Vector3 side_slide, out float front_length){
		Vector3 g = new Vector3(0.0f, -scale, 0.0f);
		Vector3 f = Vector3.Normalize(front);
		Vector3 s = Vector3.Normalize(Vector3.Cross(up, front));
		front_dot = Vector3.Dot(f, g);
		side_dot = Vector3.Dot(s, g);
		front_slide = f * front_dot;
		side_slide = s * side_dot;
		front_length = Mathf.Abs(front_dot);
	}

	// Overlap of two cars' 8-node outlines on x/z (convex, nodes in order round the car), by
	// separating axes. push moves car a out of car b by the least way; the bits mark each car's
	// nodes that lie inside the other.
	public bool Calc8NodeHit(Vector3[] car_a, Vector3[] car_b, out Vector3 push, out int bit_a, out int bit_b){
		push = Vector3.zero;
		bit_a = 0;
		bit_b = 0;
		float best = float.MaxValue;
		Vector3 best_axis = Vector3.zero;
		for(int k = 0; k < 16; k++){
			Vector3[] poly = k < 8 ? car_a : car_b;
			Vector3 e = poly[(k + 1) % 8] - poly[k % 8];
			Vector3 axis = Vector3.Normalize(new Vector3(-e.z, 0.0f, e.x));
			if(axis.x == 0.0f && axis.z == 0.0f){
				continue;
			}
			float a_min, a_max, b_min, b_max;
			Project2d(car_a, axis, out a_min, out a_max);
			Project2d(car_b, axis, out b_min, out b_max);
			float overlap = System.Math.Min(a_max - b_min, b_max - a_min);
			if(overlap <= 0.0f){
				return false;
			}
			if(overlap < best){
				best = overlap;
				best_axis = axis;
			}
		}
		Vector3 ca, cb;
		CalcRigidCenter(car_a[0], car_a[2], car_a[4], car_a[6], out ca);
		CalcRigidCenter(car_b[0], car_b[2], car_b[4], car_b[6], out cb);
		if(Vector3.Dot(ca - cb, best_axis) < 0.0f){
			best_axis = -best_axis;
		}
		push = best_axis * best;
		for(int i = 0; i < 8; i++){
			if(InsideConvex2d(car_b, car_a[i])){
				bit_a |= 1 << i;
			}
			if(InsideConvex2d(car_a, car_b[i])){
				bit_b |= 1 << i;
			}
		}
		return true;
	}

	private void Project2d(Vector3[] poly, Vector3 axis, out float min, out float max){
		min = float.MaxValue;
		max = float.MinValue;
		for(int i = 0; i < 8; i++){
			float d = poly[i].x * axis.x + poly[i].z * axis.z;
			min = System.Math.Min(min, d);
			max = System.Math.Max(max, d);
		}
	}

	// Inside when p is on the same side of every edge, whichever way round the nodes go.
	private bool InsideConvex2d(Vector3[] poly, Vector3 p){
		int sign = 0;
		for(int i = 0; i < 8; i++){
			Vector3 a = poly[i];
			Vector3 b = poly[(i + 1) % 8];
			int side = CalcLineWrongSideOut2d(p.x, p.z, a.x, a.z, b.x, b.z);
			if(side == 0){
				continue;
			}
			if(sign == 0){
				sign = side;
			}else if(side != sign){
				return false;
			}
		}
		return sign != 0;
	}
}
