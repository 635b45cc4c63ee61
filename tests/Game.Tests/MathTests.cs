/*
 * Pins Math's numeric results on small hand-worked cases, compared to within 0.001 by Near. Each
 * test covers one group of methods: distances, angles, lines and planes, rigid-body centres and
 * springs, speed and length conversion with eases, Ackermann angles, and the 8-node car hit.
 * Results come back either as return values or through out parameters. MatrixOf turns a quaternion
 * into the matrix layout Matrix2Quaternion reads. Octagon builds the outlines that Calc8NodeHit
 * compares.
 */
using UnityEngine;
using Xunit;

// The rules of Math that the car physics rests on.
public class MathTests
{
	readonly Math math = new Math();

	static void Near(float expected, float actual)
	{
		// Allows 0.001 either way, so rounding in float math does not fail an exact-looking
		// expected value.
		Assert.InRange(actual, expected - 0.001f, expected + 0.001f);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Near(expected.x, actual.x);
		Near(expected.y, actual.y);
		Near(expected.z, actual.z);
	}

	[Fact]
	public void Distances_and_lengths()
	{
		// The 2-D size ignores y: x 4 and z 3 give 5.
		Near(5, math.CalcVectorSize2d(new Vector3(4, 9, 3)));
		Near(5, math.CalcVectorLength2d(3, 4));
		// Only x and z differences count: 3 and 4 give 5, and y is ignored.
		Near(5, math.CalcLength2d(new Vector3(1, 100, 1), new Vector3(4, -7, 5)));
		Near(13, math.CalcLength3d(new Vector3(0, 0, 0), new Vector3(3, 4, 12)));
		// The distance inside is strict. 3 and 3.9 give about 4.92, which is inside 5, while 3 and
		// 4 give exactly 5, which is not.
		Assert.True(math.CalcLengthIn2d(new Vector3(0, 0, 0), new Vector3(3, 50, 3.9f), 5));
		Assert.False(math.CalcLengthIn2d(new Vector3(0, 0, 0), new Vector3(3, 0, 4), 5));
		Near(6.25f, math.CalcPOW(-2.5f));
		// The difference (3, 0, -4) divided by its length 5 gives the unit direction.
		Near(new Vector3(0.6f, 0, -0.8f), math.CalcLineDirection(new Vector3(1, 2, 3), new Vector3(4, 2, -1)));
		Near(new Vector3(0, 1, 0), math.CalcLineDirection(new Vector3(0, 5, 0), new Vector3(0, 35, 0)));
		Vector3 avg;
		// The sum (1, 1, 0) is normalised, giving 0.7071 on each axis rather than the plain mean
		// of 0.5.
		math.CalcVectorAve(new Vector3(1, 0, 0), new Vector3(0, 1, 0), out avg);
		Near(new Vector3(0.7071f, 0.7071f, 0), avg);
		Vector3 blend;
		// A rate of 0.25 weights the first vector 0.25 and the second 0.75.
		math.CalcVu0InterVector(out blend, new Vector3(10, 0, 0), new Vector3(0, 0, 10), 0.25f);
		Near(new Vector3(2.5f, 0, 7.5f), blend);
		Assert.True(math.TBfloatEqual(0.1f + 0.2f, 0.3f));
		// Floats 0.001 apart already count as unequal, while 0.1 + 0.2 and 0.3 count as equal.
		Assert.False(math.TBfloatEqual(0.001f, 0));
	}

	[Fact]
	public void Angles_and_headings()
	{
		// Results fall in (-180, 180]. 340 becomes -20, -190 becomes 170, and 540 becomes 180.
		Near(-20, math.CalcAngleNormalize180(340));
		Near(170, math.CalcAngleNormalize180(-190));
		Near(180, math.CalcAngleNormalize180(540));
		// The result is the base plus amplitude times the sine of the angle in degrees. 90 gives
		// 15, 3870 wraps to 270 and gives 5, and -330 is 30, giving 12.5.
		Near(10, math.CalcSinTblGet(10, 5, 0));
		Near(15, math.CalcSinTblGet(10, 5, 90));
		Near(5, math.CalcSinTblGet(10, 5, 270 + 3600));
		Near(12.5f, math.CalcSinTblGet(10, 5, -330));
		float a, b;
		// -170 is moved by 360 to 190, so the two angles are 20 apart instead of 340.
		math.CalcNearRotGet(170, -170, 0, out a, out b);
		Near(170, a);
		Near(190, b);
		// 350 is taken as -10. With rate 0.5, b comes back as -5, halfway toward a.
		math.CalcNearRotGet(0, 350, 0.5f, out a, out b);
		Near(0, a);
		Near(-5, b);
		Vector3 r;
		// 90 is no turn; stage 1's heading (rot -180, moved by rot - 180) sends a +z move to -x.
		math.CalcRot360(new Vector3(1, 7, 1), new Vector3(1, 3, 2), 90, out r);
		Near(new Vector3(1, 3, 2), r);
		math.CalcRot360(Vector3.zero, new Vector3(0, 0, 5), -180 - 180, out r);
		Near(new Vector3(-5, 0, 0), r);
		// The angle is taken at the middle point, between the arms toward (5, 0, 0) and (0, 0,
		// -3).
		Near(90, math.CalcAngleVector(new Vector3(5, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, -3)));
		Near(135, math.CalcAngleVector2(new Vector3(1, 0, 0), new Vector3(-1, 0, 1)));
		// The rate is 1 for opposite directions and 0 for square ones.
		Near(1, math.CalcAngleVectorRate(new Vector3(0, 0, 2), new Vector3(0, 0, -1)));
		Near(0, math.CalcAngleVectorRate(new Vector3(1, 0, 0), new Vector3(0, 0, 1)));
		// 3 over 3 is one radian, which is 57.3 degrees.
		Near(360 / (2 * Mathf.PI), math.CalcSpeedCircleRotGet(3, 3));
		Quaternion q = math.Matrix2Quaternion(MatrixOf(Quaternion.Euler(30, 60, 10)));
		Near(new Vector3(30, 60, 10), q.eulerAngles);
		q = math.Matrix2Quaternion(MatrixOf(Quaternion.Euler(0, 180, 0)));
		// A half turn about y sends +z to -z, checking the case where the diagonal sum is low.
		Near(new Vector3(0, 0, -1), q * new Vector3(0, 0, 1));
	}

	/// <summary>
	/// Writes the images of the three unit axes into the first three columns. The 99 in the
	/// translation column checks that Matrix2Quaternion reads only the 3x3 part.
	/// </summary>
	static Matrix4x4 MatrixOf(Quaternion q)
	{
		Matrix4x4 m = Matrix4x4.identity;
		for (int col = 0; col < 3; col++)
		{
			Vector3 axis = q * new Vector3(col == 0 ? 1 : 0, col == 1 ? 1 : 0, col == 2 ? 1 : 0);
			m[0, col] = axis.x;
			m[1, col] = axis.y;
			m[2, col] = axis.z;
		}
		m[0, 3] = 99;
		return m;
	}

	[Fact]
	public void Lines_planes_and_triangles()
	{
		Vector3 a = new Vector3(0, 0, 0), b = new Vector3(10, 0, 0);
		// The point is 4 from the x axis in z; its y of 50 plays no part.
		Near(4, math.CalcPointLineLength2d(a, b, new Vector3(3, 50, -4)));
		// The side is +1 for z above the line and -1 below. It is 0 for (30, 0), which lies on the
		// line's extension beyond its end.
		Assert.Equal(1, math.CalcLineWrongSideOut2d(3, 4, 0, 0, 10, 0));
		Assert.Equal(-1, math.CalcLineWrongSideOut2d(3, -4, 0, 0, 10, 0));
		Assert.Equal(0, math.CalcLineWrongSideOut2d(30, 0, 0, 0, 10, 0));
		Vector3 foot;
		// Projecting (3, 5, 7) onto the direction (1, 1, 0) gives 8 over root 2, so the foot is
		// (4, 4, 0) and z drops out.
		math.CalcLineIlluminantCalc(new Vector3(3, 5, 7), a, new Vector3(10, 10, 0), out foot);
		Near(new Vector3(4, 4, 0), foot);
		Vector3 p = new Vector3(2, 0.5f, 3), plane = new Vector3(0, 1, 0), up = new Vector3(0, 2, 0);
		// The plane is y = 1 with normal (0, 2, 0), whose length does not scale the result. A
		// point 0.5 below gives 0.5, and a point 1.5 above gives -1.5.
		Near(0.5f, math.CalcPointPlateLength(p, plane, up));
		Near(-1.5f, math.CalcPointPlateLength(new Vector3(0, 2.5f, 0), plane, up));
		math.CalcPlateNodePerpendicular(p, out foot, plane, up);
		Near(new Vector3(2, 1, 3), foot);
		// -1 marks the side below the plane and +1 the side above.
		Assert.Equal(-1, math.CalcTriangle3DWrongSideOutNormal(plane, p, up));
		Assert.Equal(1, math.CalcTriangle3DWrongSideOutNormal(plane, new Vector3(9, 1.1f, 9), up));
		Vector3 n;
		// The normal follows (b - a) cross (c - a): (0, 0, 5) cross (5, 0, 0) is (0, 25, 0), which
		// normalises to +y. Swapping b and c flips it.
		math.CalcTriangleNormal(new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(5, 0, 0), out n);
		Near(new Vector3(0, 1, 0), n);
		math.CalcTriangleNormal(new Vector3(0, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 0, 5), out n);
		Near(new Vector3(0, -1, 0), n);
	}

	[Fact]
	public void Rigid_body_centres_and_springs()
	{
		// The front pair sits at z 4 and y 0, the rear pair at z -4 and y 2.
		Vector3 fl = new Vector3(-1, 0, 4), fr = new Vector3(1, 0, 4), rl = new Vector3(-1, 2, -4), rr = new Vector3(1, 2, -4);
		Vector3 c;
		// The centre is the mean of the four corners.
		math.CalcRigidCenter(fl, fr, rl, rr, out c);
		Near(new Vector3(0, 1, 0), c);
		// Rate 0 gives the front midpoint (0, 0, 4). Rate 0.25 moves a quarter of the way to the
		// rear midpoint (0, 2, -4), reaching (0, 0.5, 2).
		math.CalcRigidOnlineCenterGravity(fl, fr, rl, rr, 0, out c);
		Near(new Vector3(0, 0, 4), c);
		math.CalcRigidOnlineCenterGravity(fl, fr, rl, rr, 0.25f, out c);
		Near(new Vector3(0, 0.5f, 2), c);
		// A rising and a falling rate move the pivot by the same length; the caller sets the way.
		Near(0.1f * (float)System.Math.Sqrt(68), math.CalcRigidOnlineCenterGravityLength(fl, fr, rl, rr, 0.1f));
		Near(0.1f * (float)System.Math.Sqrt(68), math.CalcRigidOnlineCenterGravityLength(fl, fr, rl, rr, -0.1f));
		// Softness 2 covers half the way to 6 from the anchor.
		Vector3 node, anchor;
		math.CalcNodeEqualizationSoft(new Vector3(0, 10, 0), new Vector3(0, 0, 0), 6, 2, out node, out anchor);
		// The node starts 4 beyond the rest length 6, so it moves 2 to reach 8 while the anchor
		// stays put.
		Near(new Vector3(0, 8, 0), node);
		Near(Vector3.zero, anchor);
		// Front and up axes: flat, then a hill straight ahead, where the side stays flat.
		float fwd_dot, side_dot, fwd_len;
		Vector3 fwd_slide, side_slide;
		// On flat ground neither the front nor the side axis has any downhill part.
		math.CalcSlopeSlideVector(c, new Vector3(-1, 0, 0), new Vector3(0, 1, 0), 1, out fwd_dot, out side_dot, out fwd_slide, out side_slide, out fwd_len);
		Near(0, fwd_dot);
		Near(0, side_dot);
		Vector3 downhill = new Vector3(0, -0.6f, 0.8f);
		// A front axis falling 0.6 in y gives a forward dot of 0.6 and a slide of downhill times
		// 0.6. The side has no slope, so its slide is zero.
		math.CalcSlopeSlideVector(c, downhill, new Vector3(0, 0.8f, 0.6f), 1, out fwd_dot, out side_dot, out fwd_slide, out side_slide, out fwd_len);
		Near(0.6f, fwd_dot);
		Near(0, side_dot);
		Near(downhill * 0.6f, fwd_slide);
		Near(Vector3.zero, side_slide);
		Near(0.6f, fwd_len);
	}

	[Fact]
	public void Speed_length_conversion_and_eases()
	{
		// 108 km/h is 30 m/s: 100 cm a frame at 30 fps, 10 course units.
		Near(100, math.CalcSpeed_2_LengthGet(108, 1, 30));
		// Doubling the time doubles the length.
		Near(200, math.CalcSpeed_2_LengthGet(108, 2, 30));
		Near(108, math.CalcLength_2_SpeedGet(1, 1, 30));
		// CalcSpeed_2_LengthGet returns 100 times what CalcLength_2_SpeedGet takes: 108 gives 100,
		// and 1 gives 108 back. The two factors of 0.1 undo that, so the round trip returns 77.
		Near(77, math.CalcLength_2_SpeedGet(math.CalcSpeed_2_LengthGet(77, 0.5f, 60) * 0.1f * 0.1f, 0.5f, 60));
		// At 108, a frame covers 10 course units; 10 over 45 in radians is about 12.7 degrees.
		Near(10 / 45f * Mathf.Rad2Deg, math.CalcMinimumTurningFrameRadius(108, 45));
		// The rate is (30 - 20) / (40 - 20) = 0.5, clamped to 0 below 20 and to 1 above 40.
		Near(0, math.CalcSpeedChangeRate(10, 40, 20));
		Near(0.5f, math.CalcSpeedChangeRate(30, 40, 20));
		Near(1, math.CalcSpeedChangeRate(90, 40, 20));
		// 1 times 45/90 gives 0.5, and 1 times -200/100 gives -2, with no clamp.
		Near(0.5f, math.CalcReducedScaleChangeNoLimit(90, 1, 45));
		Near(-2, math.CalcReducedScaleChangeNoLimit(100, 1, -200));
		// The value moves 7.5% of the gap: from -800 toward 0 it goes to -740. A large rate lands
		// exactly on the target instead of overshooting.
		Near(-740, math.CalcTraceIdast1dCalc(-800, 0, 0.075f));
		Near(0.5f, math.CalcTraceIdast1dCalc(0, 0.5f, 100));
		Near(-0.3f, math.CalcTraceIdast1dCalc(0.2f, -0.3f, 14.433599f));
		// The curve gives 1 at 0 and falls to 0.555 at -0.93; values in between stay strictly
		// inside.
		Near(1, math.CalcCurveRateChange(10, 0.68f, 0.8064f, 1, 0.555f, 0));
		Near(0.555f, math.CalcCurveRateChange(10, 0.68f, 0.8064f, 1, 0.555f, -0.93f));
		float mid = math.CalcCurveRateChange(10, 0.68f, 0.8064f, 1, 0.555f, 0.34f);
		Assert.InRange(mid, 0.556f, 0.999f);
	}

	[Fact]
	public void Ackermann_angles_and_the_8_node_car_hit()
	{
		float inside, outside;
		// With 30, 20 and 40, the inner wheel sits 30 out and gets atan(30/30) = 45. The outer
		// wheel sits 50 out and gets atan(30/50).
		math.CalcTireMaxSliceAngle(0, 30, 20, 40, out inside, out outside);
		Near(45, inside);
		Near((float)System.Math.Atan2(30, 50) * Mathf.Rad2Deg, outside);

		Vector3[] car = Octagon(0, 0);
		Vector3 push;
		int bit_a, bit_b;
		// Outlines 30 apart on x do not overlap, so both node masks stay empty.
		Assert.False(math.Calc8NodeHit(car, Octagon(30, 0), out push, out bit_a, out bit_b));
		Assert.Equal(0, bit_a | bit_b);
		// 4 of overlap along x: car a is pushed 4 toward -x, and its two right nodes are inside b.
		Assert.True(math.Calc8NodeHit(car, Octagon(16, 0), out push, out bit_a, out bit_b));
		Near(new Vector3(-4, 0, 0), push);
		// Nodes 2 and 3 are car a's x = 10 side; nodes 6 and 7 are car b's x = -10 side.
		Assert.Equal((1 << 2) | (1 << 3), bit_a);
		Assert.Equal((1 << 6) | (1 << 7), bit_b);
		// Car b spans z -27 to -7 against car a's -10, an overlap of 3, so car a is pushed 3
		// toward +z.
		Assert.True(math.Calc8NodeHit(car, Octagon(0, -17), out push, out bit_a, out bit_b));
		Near(new Vector3(0, 0, 3), push);
	}

	// A 20 by 20 outline with cut corners, nodes in order round it.
	static Vector3[] Octagon(float x, float z)
	{
		float[] px = { -5, 5, 10, 10, 5, -5, -10, -10 };
		float[] pz = { 10, 10, 5, -5, -10, -10, -5, 5 };
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++) v[i] = new Vector3(x + px[i], 0, z + pz[i]);
		return v;
	}
}
