/// <summary>
/// Entity type numbers; the helicopter, type 0, is the only one listed.
/// </summary>
public static class EntityTypes
{
    public const int Helicopter = 0;
}
