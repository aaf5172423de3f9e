using System;
using System.Collections.Generic;
using UnityEngine;

public class dungeonFloor : MonoBehaviour
{

	public Vector3 dungeonEntrance;

	public Vector3 dungeonExit;

	public Vector3 dungeonEntranceSize = new Vector3(1f,1f,1f);

	public Vector3 dungeonExitSize = new Vector3(1f,1f,1f);

	public List<spawnZone> spawnZones = new List<spawnZone>();

	public int floorNumber = 0;

	public bool isActive = false;

	public bool isBoss = false;

	// The frame a move made this floor active: that frame's E press is the one already used.
	internal int activatedFrame = -1;

	/// <summary>
	/// The tag is set here because moveFloor and dungeonEntrance find floors by it.
	/// </summary>
	public void Awake()
	{
		gameObject.tag = "Dungeon";
	}

	/// <summary>
	/// Entrance and exit are checked independently, so if both lie within 3 units a single E press
	/// can trigger two moves in one frame.
	/// </summary>
	public void Update()
	{
		if (isActive && activatedFrame != Time.frameCount)
		{
			if (Vector3.Distance(GameObject.FindWithTag("Player").transform.position, dungeonExit) <= 3.0f)
				if (Input.GetKeyUp(KeyCode.E))
					moveFloor(true);
			if (Vector3.Distance(GameObject.FindWithTag("Player").transform.position, dungeonEntrance) <= 3.0f)
				if (Input.GetKeyUp(KeyCode.E))
					moveFloor(false);
		}
	}
	
	/// <summary>
	/// Looks for floor number plus one when going down, minus one when going up; with no match the
	/// player goes to the Respawn point instead.
	/// </summary>
	public void moveFloor(bool down)
	{
		GameObject[] DungeonFloors = GameObject.FindGameObjectsWithTag("Dungeon");
		
		foreach (GameObject o in DungeonFloors)
		{
			
			if (o.GetComponent<dungeonFloor>().floorNumber == floorNumber + (down==false ? -1 : 1))
			{
				// Going down lands at the lower floor's entrance, climbing back up at the upper
				// floor's exit (the stairs the player went down by).
				GameObject.FindWithTag("Player").transform.position = down ? o.GetComponent<dungeonFloor>().dungeonEntrance : o.GetComponent<dungeonFloor>().dungeonExit;
				// Exactly one floor should be active, so the others ignore E presses.
				isActive=false;
				o.GetComponent<dungeonFloor>().isActive=true;
				o.GetComponent<dungeonFloor>().activatedFrame = Time.frameCount;
				return;
			}
		}
		GameObject.FindWithTag("Player").transform.position = GameObject.FindWithTag("Respawn").GetComponent<respawn>().respawnPoint;
	}
}

[Serializable]
public class spawnZone
{
	public Vector3 spawnPosition;

	public Vector3 spawnSize;
}
