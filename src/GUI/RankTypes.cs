/// <summary>
/// Rank levels, from novice up to grand master.
/// </summary>
public enum RankTypes
{
    Novice,
    Master,
    GrandMaster
}
