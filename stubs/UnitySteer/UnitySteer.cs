// Replacement for the UnitySteer steering library (AutonomousVehicle, SteerForTarget, SteerForSeparation), written from its callers.
using System.Collections.Generic;
using UnityEngine;

// The vehicle: each frame it applies its enabled steering behaviours to its transform, on the ground plane (y is kept).
public class AutonomousVehicle : MonoBehaviour
{
    public float MaxSpeed = 10f;   // world units a second toward the target
    public float Radius = 3f;      // other vehicles nearer than this are pushed away from
    static readonly List<AutonomousVehicle> vehicles = new List<AutonomousVehicle>();

    public Vector3 Position { get { return transform.position; } }

    void Awake() { vehicles.Add(this); }

    void Update()
    {
        vehicles.RemoveAll(v => v == null);
        float step = MaxSpeed * Time.deltaTime;
        Vector3 pos = transform.position;
        SteerForTarget seek = GetComponent<SteerForTarget>();
        if (seek != null && seek.enabled)
        {
            Vector3 target = new Vector3(seek.Target.x, pos.y, seek.Target.z);
            pos = Vector3.MoveTowards(pos, target, step);
        }
        SteerForSeparation separation = GetComponent<SteerForSeparation>();
        if (separation != null && separation.enabled)
        {
            foreach (AutonomousVehicle other in vehicles)
            {
                if (other == this || !other.enabled) continue;
                Vector3 away = pos - other.transform.position;
                away.y = 0;
                float distance = away.magnitude;
                if (distance >= Radius || distance <= 0.0001f) continue;
                pos += away * (Mathf.Min(step, Radius - distance) / distance);
            }
        }
        transform.position = pos;
    }
}

// Steers the vehicle toward Target while enabled.
public class SteerForTarget : MonoBehaviour
{
    public Vector3 Target;
}

// Keeps the vehicle away from other vehicles nearer than its radius while enabled.
public class SteerForSeparation : MonoBehaviour
{
}
