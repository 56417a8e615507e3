/*
 * On start, instantiates one randomly chosen prefab from the array as a child of this object. An
 * empty array spawns nothing.
 */
using BT;
using UnityEngine;

public class InstantiateManager : MonoBehaviour
{

	public GameObject[] InstantiateGameObjectCol = new GameObject[0];

	void Start()
	{
		if (InstantiateGameObjectCol.Length > 0)
		{
			GameObject tempObj = InstantiateGameObjectCol[Utility.GetRandomIndex(InstantiateGameObjectCol.Length, false, 1)[0]];
            Instantiate(tempObj, this.transform, false);
		}
	}
}
