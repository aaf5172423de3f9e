using UnityEngine;

/// <summary>
/// Pressing E anywhere sends the player to the entrance of floor 0; nothing checks distance, and
/// isActive is left unchanged.
/// </summary>
public class dungeonEntrance : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.E))
		{
			GameObject[] DungeonFloors = GameObject.FindGameObjectsWithTag("Dungeon");
			foreach (GameObject o in DungeonFloors)
			{
				if (o.GetComponent<dungeonFloor>().floorNumber == 0)
				{
					GameObject.FindWithTag("Player").transform.position = o.GetComponent<dungeonFloor>().dungeonEntrance;
					break;
				}
			}
		}
	}
}
