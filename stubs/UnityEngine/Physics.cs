// Part of the stand-in for the Unity engine: physics kept as plain values. There are no colliders in space here:
// Raycast and Linecast find nothing, OverlapSphere gives none.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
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
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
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
		public Transform transform => collider == null ? null : collider.transform;
		public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, float distance) => false;
		public static bool Raycast(Ray ray, float distance, int layerMask) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) => false;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) => new RaycastHit[0];
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) => new RaycastHit[0];
		public static bool Linecast(Vector3 start, Vector3 end) => false;
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => false;
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => new Collider[0];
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
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
	}
}
