// Stand-in for the engine's built-in components (Unity 4 shapes): cameras, sound, particles, bodies,
// colliders and meshes hold plain state; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float farClipPlane = 1000;

		// The first camera active in the hierarchy whose object is tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects())
				{
					if (go.activeInHierarchy && go.tag == "MainCamera") return go.GetComponent<Camera>();
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		// Perspective projection into this camera's pixel rect; z is the depth in world units.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformPoint(p);
			float w = rect.width * Screen.width;
			float h = rect.height * Screen.height;
			float f = 1.0f / (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float sx = v.z != 0 ? v.x * f / (v.z * (w / h)) : 0;
			float sy = v.z != 0 ? v.y * f / v.z : 0;
			return new Vector3(rect.x * Screen.width + (sx + 1) * 0.5f * w, rect.y * Screen.height + (sy + 1) * 0.5f * h, v.z);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		/// <summary>
		/// Play sets isPlaying until Stop is called, so a clip that does not loop never finishes
		/// here, unlike Unity, where isPlaying turns false when the clip ends; PlayOneShot only
		/// records the clip.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
	}

	public class ParticleSystem : Component
	{
		bool alive = true;
		public void Play() { alive = true; }
		public void Stop() { alive = false; }
		/// <summary>
		/// IsAlive reports only the Play/Stop flag, which is true from the start, unlike Unity,
		/// which reports whether the system still emits or has live particles, so it stays true for
		/// a while after Stop.
		/// </summary>
		public bool IsAlive() { return alive; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
	}

	public class Joint : Component
	{
	}

	public class CharacterJoint : Joint
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Material(string source) { shader = new Shader(); }
	}

	// Immediate-mode drawing: nothing is drawn.
	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public int triangleIndex;
		public Collider collider;
	}

	public static class Physics
	{
		// The nearest hit of the ray on the front faces of the enabled MeshColliders, active in the
		// hierarchy, whose object's layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layer_mask)
		{
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			// Only MeshColliders are tested, so a BoxCollider is never hit, unlike Unity, whose
			// raycast tests colliders of every shape.
			foreach (Object o in Object.FindObjectsOfType(typeof(MeshCollider)))
			{
				MeshCollider c = (MeshCollider)o;
				if (!c.enabled || c.sharedMesh == null || (layer_mask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3[] v = c.sharedMesh.vertices;
				int[] t = c.sharedMesh.triangles;
				for (int i = 0; i + 2 < t.Length; i += 3)
				{
					Vector3 a = c.transform.TransformPoint(v[t[i]]);
					Vector3 b = c.transform.TransformPoint(v[t[i + 1]]);
					Vector3 d = c.transform.TransformPoint(v[t[i + 2]]);
					float dist;
					if (!RayTriangle(ray, a, b, d, out dist) || dist > best) continue;
					best = dist;
					found = true;
					hit.point = ray.origin + ray.direction * dist;
					hit.normal = Vector3.Normalize(Vector3.Cross(b - a, d - a));
					hit.triangleIndex = i / 3;
					hit.collider = c;
				}
			}
			return found;
		}

		// Moller-Trumbore on the front face only (clockwise seen from the ray), as the engine's
		// mesh colliders.
		static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float dist)
		{
			dist = 0;
			Vector3 e1 = b - a, e2 = c - a;
			Vector3 p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (det < 1e-8f) return false;
			Vector3 s = ray.origin - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < 0 || u > 1) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(ray.direction, q) / det;
			if (w < 0 || u + w > 1) return false;
			dist = Vector3.Dot(e2, q) / det;
			return dist >= 0;
		}
	}
}
