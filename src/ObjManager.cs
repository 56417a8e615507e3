/*
 * Holds the ground segment prefabs of one pool that GroundCreator picks from.
 */
using UnityEngine;

public class ObjManager : MonoBehaviour
{

	public GroundCreator[] Group;

}
