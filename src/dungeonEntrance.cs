using UnityEngine;

/// <summary>
/// Pressing E within 3 units of this entrance (as the floors' stairs) sends the player to the
/// entrance of floor 0; isActive is left unchanged.
/// </summary>
public class dungeonEntrance : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.E) && Vector3.Distance(GameObject.FindWithTag("Player").transform.position, transform.position) <= 3.0f)
		{
			GameObject[] DungeonFloors = GameObject.FindGameObjectsWithTag("Dungeon");
			foreach (GameObject o in DungeonFloors)
			{
				if (o.GetComponent<dungeonFloor>().floorNumber == 0)
				{
					GameObject.FindWithTag("Player").transform.position = o.GetComponent<dungeonFloor>().dungeonEntrance;
					o.GetComponent<dungeonFloor>().activatedFrame = Time.frameCount;
					break;
				}
			}
		}
	}
}
