/// <summary>
/// Pairs an entity icon type with an icon color in one value-type struct.
/// </summary>
public struct EntityTextureKey
{
    public EntityIconTypes IconType;
    public EntityIconColors IconColor;

    public EntityTextureKey(EntityIconTypes iconType, EntityIconColors iconColor)
    {
        this.IconType = iconType;
        this.IconColor = iconColor;
    }
}
