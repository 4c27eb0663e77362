/*
 * Spawns the assigned prefab at a fixed point each time R is pressed.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

	public GameObject test;
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			Instantiate(test,new Vector3(35,10,25),Quaternion.identity);
		}
	}
}
