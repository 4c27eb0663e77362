/*
 * Tracks who owns a gold mine, passes it to a nearby rival once the owner has no entity within
 * CaptureDistance, and pays 250 money to the local player when they own it.
 */
using System.Linq;
using UnityEngine;

public class GoldMine : MonoBehaviour {
    public const float CaptureDistance = 40f;
    public Player Owner;
    public GameObject OwnerFlag;
    public int ID;
    public void ProcessCapturing() {
        // Capture needs the mine unowned or every owner entity farther than 40 units, which also
        // holds when the owner has no entities; one at exactly 40 still blocks it.
        if (Owner == null || World.Entities.Values.Where(e => e.Owner.ID == Owner.ID).All(e => Vector3.Distance(e.Position, transform.position) > CaptureDistance))
            if (World.Entities.Values.Any(e => (Owner == null ? true : e.Owner.ID != Owner.ID) && Vector3.Distance(e.Position, transform.position) < CaptureDistance))
                SetNewOwner(World.Entities.Values.First(e => (Owner == null ? true : e.Owner.ID != Owner.ID) && Vector3.Distance(e.Position, transform.position) < CaptureDistance).Owner);
    }
    public void GiveOwnerIncome() {
        if (Owner != null && Owner.IsMe)
            World.MySavings.AddCommodities(new Money(250));
    }
    public void SetNewOwner(Player owner) {
        Owner = owner;
        OwnerFlag.renderer.material.color = owner.ToColor;
    }
}
