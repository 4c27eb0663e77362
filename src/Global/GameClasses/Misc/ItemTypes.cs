/// <summary>
/// Store items, stored as bytes: titles, emblems and badges.
/// </summary>
public enum ItemTypes : byte
{
	DefaultTitle,
	DefaultEmblem,
	EmblemTwoYellowStars,
	EmblemThreeYellowStars,
	EmblemOneRedStar,
	TitleApprentice,
	TitleMercenary,
	TitleMaster,
	TitleGrandMaster,
	BadgeSpoon,
	BadgeCheese,
	BadgeBanana,
	BadgeSword,
	BadgeShield,
	BadgeFire
}
