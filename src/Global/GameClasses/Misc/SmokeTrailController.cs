/*
 * Adds no members; all behaviour comes from ExplosionBase.
 */
using UnityEngine;
public class SmokeTrailController : ExplosionBase
{

}
