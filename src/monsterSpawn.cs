/*
 * Spawns one enemy per gate. Each frame it first finds the main player, and once that player comes
 * within SpawnLocation it asks the network controller to create Enemy at the gate and marks itself
 * Spawned. While spawned with no ActiveEnemy, it schedules RespawnTimer once, which clears Spawned
 * after RespawnTime seconds so the next approach spawns again. Enemies look their gate up by
 * PortalId through FindGate.
 */
using UnityEngine;

public class monsterSpawn : Photon.MonoBehaviour {

	public GameObject Enemy;

	public GameObject[] ExpandObj = new GameObject[2];
	public int PortalId = -1;
	public GameObject ActiveEnemy;
	public bool StopChecking = false;
	/// <summary>
	/// A radius in world units around the gate that triggers both spawning and the fade below.
	/// </summary>
	public float SpawnLocation = 10f;
	public int MonsterLevel = 0;
	public bool Spawned = false;
	public int RespawnTime = 60;
    /// <summary>
    /// Prevents scheduling a second RespawnTimer while one is already pending.
    /// </summary>
    bool IsRespawning = false;

    void Update()
	{
		if (GOD.mainPlayer == null)
		{
			if (GameObject.FindWithTag("Player") != null)
			{
				GOD.mainPlayer = GameObject.FindWithTag("Player");
			}
		}
		else if (GOD.mainPlayer != null)
		{
			if (Vector3.Distance(GOD.mainPlayer.transform.position, transform.position) <= SpawnLocation || Spawned == true)
			{
				// Lowers _InvFade by 0.003 every frame while the player is near or an enemy has
				// spawned.
				GetComponent<Renderer>().material.SetFloat("_InvFade", GetComponent<Renderer>().material.GetFloat("_InvFade") - 0.003f);
			}
			if (Spawned == false)
			{
				if (Vector3.Distance(GOD.mainPlayer.transform.position, transform.position) <= SpawnLocation)
				{
                    Spawned = true;
		            GOD.netController.SendMonster(Enemy.name, Enemy.GetComponent<RPGBox.Beings.Monster>(), this.transform.position, PortalId);
                    GOD.mainPlayer.GetComponent<CombatController>().TimeOfLastBattleAction = Time.time;
                }
			}
			else
			{
				if (ActiveEnemy == null && IsRespawning == false)
				{
                    IsRespawning = true;
					Invoke("RespawnTimer", RespawnTime);
				}
			}
		}
	}

    public static GameObject FindGate(int id)
    {
        GameObject[] gates = GameObject.FindGameObjectsWithTag("monsterSpawn");
        
        foreach(GameObject gate in gates)
        {
            if (gate.GetComponent<monsterSpawn>().PortalId == id)
            {
                return gate;
            }
        }

        return null;
    }

	void OnValidate()
	{
		// In the editor, an unset PortalId takes this gate's index among the objects tagged
		// monsterSpawn.
		if (PortalId == -1)
		{
			GameObject[] gates = GameObject.FindGameObjectsWithTag("monsterSpawn");
			for(int i = 0; i < gates.Length; ++i)
			{
				if (gates[i] == this.gameObject)
				{
					PortalId = i;
				}
			}
		}
	}//End OnValidate
	public void RespawnTimer()
	{
		// Resets only if the enemy is still gone, so a gate whose enemy returned during the wait
		// stays spawned; IsRespawning clears either way so Update can schedule again.
		if(GOD.mainPlayer != null && ActiveEnemy == null && Spawned == true)
		{
			Spawned = false;
			StopChecking = false;
		}
        IsRespawning = false;
	}//End Respawn
}
