/*
 * Models a resource cluster on the map, holding an ID, the button objects placed at its nodes and
 * a resource type. Setting the type puts the shared material for that type on every node's
 * renderer. Icons and materials are loaded once from Resources into static dictionaries.
 * CreateWithAmount ignores its type argument and builds a GoldDeposit. NaturalResourceButton has a
 * field for the cluster that owns its node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class NaturalResource
{
    private static System.Random rng = new System.Random();
    public static Dictionary<int, Texture2D> Icons = new Dictionary<int, Texture2D>() { { 0, Resources.Load("TexturesMaterials/ResourceZinc") as Texture2D } };
    public static Dictionary<ResourceTypes, Material> ResourceMaterials = new Dictionary<ResourceTypes, Material> { { ResourceTypes.GoldDeposit, Resources.Load("MapPrefabs/rocksodiumnitratemat") as Material } };

    public int NodeRadius = 5;

    public List<NaturalResourceButton> NodeLocations;
    public int ID;
    public int BuildingsGathering;
    public readonly int BuildingCapacity;
    public abstract string Name { get; }

    /// <summary>
    /// Leaves NodeLocations null and BuildingCapacity at 0.
    /// </summary>
    protected NaturalResource() { }
    protected NaturalResource(int id, List<NaturalResourceButton> nodeLocations, int resourceType)
    {
        ID = id;
        NodeLocations = nodeLocations;
        // Assigned through the property, so NodeLocations must already be set and not empty, or
        // First() throws.
        this.ResourceType = resourceType;
        BuildingCapacity = 1;
    }

    public static NaturalResource CreateWithAmount(int type, int id, List<NaturalResourceButton> resourceButtons)
    {
        return new GoldDeposit(id, resourceButtons);
    }
    private int resourceType;
    public int ResourceType
    {
        get { return resourceType; }
        set
        {
            resourceType = value;
            Transform parent = NodeLocations.First().transform.parent;
            // The material map holds only an entry for GoldDeposit, so any other type throws
            // KeyNotFoundException here.
            Material mat = ResourceMaterials[(ResourceTypes)value];
            foreach (var button in NodeLocations)
            {
                button.renderer.material = mat;
            }
        }
    }

    

    public void DrawTextureForReports()
    {
        // Icons is keyed by the ResourceType value, and only key 0 is loaded above.
        GUILayout.Box(Icons[ResourceType], GUILayout.Height(30), GUILayout.Width(30));
    }
    public void DrawTexture()
    {
        GUILayout.Box(Icons[ResourceType], GUILayout.Height(40), GUILayout.Width(40));
    }
}

class GoldDeposit : NaturalResource
{
    public GoldDeposit(int id, List<NaturalResourceButton> nodeLocations) : base(id, nodeLocations, (int)ResourceTypes.GoldDeposit)
    { }
    public override string Name
    {
        get { return "Gold"; }
    }
}
public class NaturalResourceButton : MonoBehaviour
{
    internal NaturalResource MyResourceCluster;
}

public class NaturalResourceClusterMarker : MonoBehaviour
{
    public int ID;
}
