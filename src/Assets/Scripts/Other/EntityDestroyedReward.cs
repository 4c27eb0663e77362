/// <summary>
/// Holds a reward amount, the world position it came from and a remaining time. ScreenPosition
/// projects that position through the main camera and flips y into top-left GUI coordinates.
/// </summary>
public class EntityDestroyedReward
{
    public int Amount;
    public UnityEngine.Vector3 LocationOfReward;
    public float TimeLeft;

    public EntityDestroyedReward(int amount, UnityEngine.Vector3 location, float time)
    {
        this.Amount = amount;
        this.TimeLeft = time;
        this.LocationOfReward = location;
    }

    public UnityEngine.Vector2 ScreenPosition
    {
        get
        {
            UnityEngine.Vector3 position = UnityEngine.Camera.main.WorldToScreenPoint(this.LocationOfReward);
            return new UnityEngine.Vector2(position.x, UnityEngine.Screen.height - position.y);
        }
    }
}
