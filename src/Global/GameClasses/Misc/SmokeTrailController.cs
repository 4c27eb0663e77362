using Network.Global;
using UnityEngine;
using Network.Static;
public class SmokeTrailController : ExplosionBase
{

}
