using System.Collections.Generic;
using UnityEngine;

public class Rank
{
    /// <summary>
    /// Built on first use of the class, one entry per rank, keyed by the same RankType each Rank
    /// stores; the Resources.Load result cast with as leaves Icon null if the asset is absent or
    /// not a texture.
    /// </summary>
    public static Dictionary<RankTypes, Rank> Ranks = new Dictionary<RankTypes, Rank>()
    {
        {RankTypes.Novice,new Rank(RankTypes.Novice,"Novice",0, Resources.Load("TexturesMaterials/RankNovice") as Texture2D, 4)},
        {RankTypes.Master,new Rank(RankTypes.Master,"Master",5000000, Resources.Load("TexturesMaterials/RankMaster") as Texture2D, 6)},
        {RankTypes.GrandMaster,new Rank(RankTypes.GrandMaster,"GrandMaster",10000000, Resources.Load("TexturesMaterials/RankGrandMaster") as Texture2D, 8)}
    };
    public const RankTypes MaxRank = RankTypes.GrandMaster;
    public const RankTypes MinRank = RankTypes.Novice;
    
    public string RankName;

    /// <summary>
    /// Novice costs 0, Master 5000000 and GrandMaster 10000000.
    /// </summary>
    public Money UpgradeCost;
    public Texture2D Icon;
    public RankTypes RankType;
    /// <summary>
    /// Rises with rank in the table: 4, 6, then 8.
    /// </summary>
    public int MaxPendings;

    public Rank(RankTypes rankType, string rankName, int upgradeCost, Texture2D texture, int maxPendings)
    {
        MaxPendings = maxPendings;
        this.RankType = rankType;

        this.Icon = texture;
        this.RankName = rankName;
        // The int cost is wrapped into a Money value here.
        this.UpgradeCost = new Money(upgradeCost);
    }
}
