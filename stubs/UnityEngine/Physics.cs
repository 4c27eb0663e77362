// Part of the stand-in for the Unity engine: rigidbodies kept as plain values; Raycast and Linecast hit the enabled
// colliders (Box, Sphere, Mesh, by their world bounds) of active scene objects whose layer is in the mask, the nearest first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true;
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));
		internal virtual Vector3 LocalSize => Vector3.zero;
	}
	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalSize => Vector3.one * (2 * radius);
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalSize => size;
	}
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Vector3 LocalSize => sharedMesh == null ? Vector3.zero : sharedMesh.bounds.size;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) => Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (GameObject g in Engine.scene)
			{
				if (g.destroyed || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
				foreach (Component c in g.components)
					if (c is Collider collider && collider.enabled && Enter(ray, collider.bounds, out float d, out Vector3 normal) && d <= distance && (hitInfo.collider == null || d < hitInfo.distance))
						hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, normal = normal, distance = d, collider = collider };
			}
			return hitInfo.collider != null;
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Raycast(new Ray(start, end - start), out RaycastHit hit, Vector3.Distance(start, end), layerMask);

		// Where the ray enters the box (slab by slab), and the normal of the face it enters by; as in Unity, a ray that starts inside does not hit it.
		static bool Enter(Ray ray, Bounds box, out float distance, out Vector3 normal)
		{
			Vector3 o = ray.origin, dir = ray.direction, min = box.min, max = box.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int face = -1;
			normal = Vector3.zero;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = ((dir[i] > 0 ? min[i] : max[i]) - o[i]) / dir[i], t2 = ((dir[i] > 0 ? max[i] : min[i]) - o[i]) / dir[i];
				if (t1 > near) { near = t1; face = i; }
				far = Math.Min(far, t2);
			}
			if (face < 0 || near < 0 || near > far) return false;
			distance = near;
			normal[face] = -Math.Sign(dir[face]);
			return true;
		}
	}

	// Layer names get fixed numbers: Unity's built-in ones, then the game's in order of first use from 8.
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0 && layerName != "") return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
	}
}
