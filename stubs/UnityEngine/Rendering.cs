// Part of the stand-in for the Unity engine: renderers, materials, meshes, lights and cameras, kept as plain values
// (nothing is drawn); cameras project with a real perspective from their transform and the Screen size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[1];
		[NonSerialized] bool ownsMaterial;
		public bool enabled = true, castShadows = true, receiveShadows = true;

		// As in Unity, reading material gives this renderer its own copy of the shared one (made if there is none).
		public Material material
		{
			get
			{
				if (!ownsMaterial || mats[0] == null)
				{
					mats[0] = mats[0] == null ? new Material(Shader.Find("Diffuse")) : new Material(mats[0]) { name = mats[0].name + " (Instance)" };
					ownsMaterial = true;
				}
				return mats[0];
			}
			set { mats[0] = value; ownsMaterial = true; }
		}
		public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; ownsMaterial = false; } }
		public Material[] sharedMaterials { get { return mats[0] == null ? new Material[0] : (Material[])mats.Clone(); } set { mats = value.Length == 0 ? new Material[1] : (Material[])value.Clone(); ownsMaterial = false; } }
		public Material[] materials
		{
			get { _ = material; return (Material[])mats.Clone(); }
			set { sharedMaterials = value; ownsMaterial = true; }
		}
		internal override void OnCloned() { mats = (Material[])mats.Clone(); }
	}
	public class MeshRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer { public float time = 5, startWidth = 1, endWidth = 1; }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, made on first use and kept for later calls, unlike Unity,
		/// whose Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh here gives back the shared mesh itself, or a new empty one if there is
		/// none. Unity instead gives this filter its own copy of the shared mesh on the first read.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;
		public int vertexCount => vertices.Length;
		/// <summary>
		/// Setting triangles here leaves bounds as it was, unlike Unity, which recalculates the
		/// bounding volume when the triangle array is assigned.
		/// </summary>
		public int[] triangles { get { return subMeshes.SelectMany(t => t).ToArray(); } set { subMeshes = new List<int[]> { value ?? new int[0] }; } }
		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 0 && value < subMeshes.Count) subMeshes.RemoveRange(value, subMeshes.Count - value); }
		}
		public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0];
			uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0];
			subMeshes = new List<int[]> { new int[0] }; bounds = new Bounds();
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1, range = 10;
		public Color color = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
		public float aspect => (float)Screen.width / Screen.height;
		float Focal => 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		// Screen point: x, y in pixels from the bottom left, z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Focal, z = l.z == 0 ? 1e-6f : l.z;
			return new Vector3((l.x * f / aspect / z + 1) / 2 * Screen.width, (l.y * f / z + 1) / 2 * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Focal, nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			return transform.position + transform.rotation * new Vector3(nx * aspect * position.z / f, ny * position.z / f, position.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
		// Camera space looks down -z, as in Unity.
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
	}

	// Draws nothing.
	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) => CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		// Left, right, bottom, top, near, far; normals point inside.
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 m)
		{
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			return new[] { Make(r3, r0, 1), Make(r3, r0, -1), Make(r3, r1, 1), Make(r3, r1, -1), Make(r3, r2, 1), Make(r3, r2, -1) };
		}
		static Plane Make(Vector4 a, Vector4 b, float s)
		{
			Vector3 n = new Vector3(a.x + s * b.x, a.y + s * b.y, a.z + s * b.z);
			float len = n.magnitude;
			return new Plane { normal = n / len, distance = (a.w + s * b.w) / len };
		}
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 c = bounds.center, e = bounds.extents, n = p.normal;
				float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
				if (p.GetDistanceToPoint(c) + r < 0) return false;
			}
			return true;
		}
	}
}
