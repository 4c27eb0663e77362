/// <summary>
/// Uses an item on a given player.
/// </summary>
public interface IUsable
{
	void UseItem(Player target);
}
