/*
 * Keeps a ring of up to 160 skid-mark sections and turns them into a ribbon mesh of quads. A
 * caller feeds positions one at a time through AddSkidMark. It passes back the index returned last
 * time to continue a strip, or -1 to start one, and each section stores its left and right edge
 * points. LateUpdate rebuilds the whole mesh only on frames where a mark was added, drawing one
 * quad between each linked section and its predecessor.
 */
using UnityEngine;
public class Skidmarks : MonoBehaviour {
	private class markSection {
		public Vector3 pos = Vector3.zero;
		public Vector3 normal = Vector3.zero;
		public float intensity = 0.0f;
		public Vector4 tangent = Vector4.zero;
		public int lastIndex = 0;
		public Vector3 posl = Vector3.zero;
		public Vector3 posr = Vector3.zero;
	}
	/// <summary>
	/// Total marks ever added. Mark n lives in slot n % maxMarks, so after 160 marks each new one
	/// overwrites the oldest.
	/// </summary>
	private int numMarks;
	private markSection[] skidmarks;
	private int maxMarks = 160;
	private float markWidth = 1.8f;
	private float groundOffset = 0.6f;
	private bool updated = false;

	private void Awake() {
		skidmarks = new markSection[maxMarks];
		for ( int i = 0 ; i < maxMarks ; i++ ) {
			skidmarks[i] = new markSection();
		}
		if ( ( (MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh == null ) {
			( (MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		}
	}

	public int AddSkidMark(Vector3 pos ,Vector3 normal ,float intensity ,int lastIndex) {
		if ( intensity > 1.0f ) {
			intensity = 1.0f;
		}
		// Negative intensity stores nothing and returns -1, which a caller can pass back as
		// lastIndex to begin a new strip.
		if ( intensity < 0.0f ) {
			return -1;
		}
		markSection curr = skidmarks[numMarks % maxMarks];
		// Lifted along the surface normal by groundOffset (0.6), so the mark sits above the ground
		// it was taken from.
		curr.pos = pos + normal * groundOffset;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex = lastIndex;
		if (lastIndex != -1) {
			markSection last = skidmarks[lastIndex % maxMarks];
			Vector3 dirv = curr.pos - last.pos;
			// Side is perpendicular to both the travel step and the normal, and each edge lies 0.9
			// (half of markWidth) out from pos. If both marks share a position, the step is zero,
			// side normalizes to zero and both edges collapse onto pos.
			Vector3 side = Vector3.Cross(dirv,normal).normalized;
			curr.posl = curr.pos + side * markWidth * 0.5f;
			curr.posr = curr.pos - side * markWidth * 0.5f;
			curr.tangent = new Vector4(side.x,side.y,side.z,1.0f);
			// The first mark of a strip has no direction of its own, so it takes this mark's
			// tangent, and its edges lie along it about its own position.
			if (last.lastIndex == -1) {
				last.tangent = curr.tangent;
				last.posl = last.pos + side * markWidth * 0.5f;
				last.posr = last.pos - side * markWidth * 0.5f;
			}
		}
		numMarks++;
		updated = true;
		// Returns the absolute index, not the slot, so the next call's lastIndex can still be
		// tested for having been overwritten.
		return numMarks - 1;
	}

	void LateUpdate() {
		if (updated == false) {
			return;
		}
		updated = false;
		Mesh mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		mesh.Clear();
		int cnt = 0;
		for (int i = 0 ; i < numMarks && i < maxMarks ; i++) {
			// A section is drawn only if it links to a predecessor whose absolute index exceeds
			// numMarks - maxMarks. For example, with numMarks 170 the link must be above 10.
			// Before the ring wraps this bound is negative and every link passes. The fill loop
			// below must use the same test, or the arrays will not line up.
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks) {
				cnt++;
			}
		}
		Vector3[] node_array = new Vector3[cnt*4];
		Vector3[] normal_array = new Vector3[cnt*4];
		Vector4[] tangent_array = new Vector4[cnt*4];
		Color[] color_array = new Color[cnt*4];
		Vector2[] UV_array = new Vector2[cnt*4];
		int[] face_array = new int[cnt*2*3];
		cnt = 0;
		for (int i = 0 ; i < numMarks && i < maxMarks ; i++) {
			if (skidmarks[i].lastIndex!=-1 && skidmarks[i].lastIndex > numMarks-maxMarks) {
				markSection curr = skidmarks[i];
				markSection last = skidmarks[curr.lastIndex % maxMarks];
				node_array[cnt*4] = last.posl;
				node_array[cnt*4+1] = last.posr;
				node_array[cnt*4+2] = curr.posl;
				node_array[cnt*4+3] = curr.posr;
				normal_array[cnt*4] = last.normal;
				normal_array[cnt*4+1] = last.normal;
				normal_array[cnt*4+2] = curr.normal;
				normal_array[cnt*4+3] = curr.normal;
				tangent_array[cnt*4] = last.tangent;
				tangent_array[cnt*4+1] = last.tangent;
				tangent_array[cnt*4+2] = curr.tangent;
				tangent_array[cnt*4+3] = curr.tangent;
				// Vertex alpha carries each section's intensity, so a quad fades between a weaker
				// and a stronger section.
				color_array[cnt*4] = new Color(0.5f,0.5f,0.5f,last.intensity);
				color_array[cnt*4+1] = new Color(0.5f,0.5f,0.5f,last.intensity);
				color_array[cnt*4+2] = new Color(0.5f,0.5f,0.5f,curr.intensity);
				color_array[cnt*4+3] = new Color(0.5f,0.5f,0.5f,curr.intensity);
				UV_array[cnt*4] = new Vector2(0.0f,0.0f);
				UV_array[cnt*4+1] = new Vector2(1.0f,0.0f);
				UV_array[cnt*4+2] = new Vector2(0.0f,1.0f);
				UV_array[cnt*4+3] = new Vector2(1.0f,1.0f);
				face_array[cnt*6] = cnt*4;
				face_array[cnt*6+2] = cnt*4+1;
				face_array[cnt*6+1] = cnt*4+2;
				face_array[cnt*6+3] = cnt*4+2;
				face_array[cnt*6+5] = cnt*4+1;
				face_array[cnt*6+4] = cnt*4+3;
				cnt++;
			}
		}
		mesh.vertices = node_array;
		mesh.normals = normal_array;
		mesh.tangents = tangent_array;
		mesh.triangles = face_array;
		mesh.colors = color_array;
		mesh.uv = UV_array;
	}
}
