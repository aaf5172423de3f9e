using UnityEngine;

public class SyncMessages : Photon.MonoBehaviour 
{
	/// <summary>
	/// Only the first chat line is synced: the owner writes it and other clients overwrite theirs.
	/// instances must have at least one entry.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		if (stream.isWriting) 
		{
			//We own this player: send the others our data
			if (photonView.isMine)
			{
				stream.SendNext(GetComponent<npcChat>().instances[0]);
			}
		} 
		else 
		{
			if (!photonView.isMine) 
			{
				GetComponent<npcChat>().instances[0] = (string)stream.ReceiveNext();
			}
		}
	}
}
