using UnityEngine;

/// <summary>
/// Every Entity has a Mono representation, whether that be a GameObject, an Airplane, whatever.
/// </summary>
public class EntityMono : MonoBehaviour, IEntityMono
{
    #region Fields

    private const int MaxSameIdleSound = 5;
    #endregion

    #region IEntityMono Implementation

    public IEntity Entity { get; set; }

    /// <summary>
    /// Specifies if the Idle Sound should be played.
    /// </summary>
    public bool PlayIdleSound;

    /// <summary>
    /// Idle Sound to play, plays at the EntityMono position
    /// </summary>
    public AudioClip IdleSound;

    /// <summary>
    /// Height to place the Entity on the Terrain
    /// </summary>
    public float YOffset;

    /// <summary>
    /// Position of the EntityMono in the World
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    #endregion

    #region Fields



    public AudioSource Audio;


    #endregion

    #region Constructor

    // Use this for initialization
    virtual protected void Start()
    {
        Audio = this.GetComponent<AudioSource>(); //Because the Prefabs container has many audio   
        if (Audio != null) Audio.clip = this.IdleSound;
    }
    #endregion

    #region Mono Routines

    public void AlignToTerrain()
    {
        RaycastHit hit;
        var mask = 1 << LayerMask.NameToLayer("TerrainLayer");

        Physics.Raycast(new Ray(transform.position + Vector3.up * 10, Vector3.down), out hit, 500, mask);

        transform.position = new Vector3(hit.point.x, hit.point.y + this.YOffset, hit.point.z);

        if (Entity.TargetType == TargetTypes.Ground)
        {
            Quaternion q = Quaternion.Lerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, hit.normal), Time.deltaTime * 10f);
            transform.rotation = new Quaternion(q.x, transform.rotation.y, q.z, transform.rotation.w);
        }
    }

    /// <summary>
    /// Default mono destruction effect, can only be overrided in inherited class
    /// </summary>
    public virtual void CreateDestructionEffect(AudioClip projectileExplosionSound)
    {
        global::Entity.DefaultCreateDestructionEffect(transform.position, projectileExplosionSound);
    }

    /// <summary>
    /// Perform attacking on the Entity the right clicked
    /// </summary>
    /// <param name="rightClickedEntity">Entity which was right clicked</param>
    public virtual void Attack(IEntity rightClickedEntity)
    {

    }

    /// <summary>
    /// Move the Entity to the position specified
    /// </summary>
    /// <param name="rightClickedPosition">Position on terrain which was right clicked for the entity</param>
    public virtual void Move(Vector3 rightClickedPosition)
    {

    }

    #endregion
}
