/*
 * Adjusts Photon's networking peer on Awake: disconnect timeout 30000, sent-count allowance 15.
 */
using UnityEngine;

public class SetUpNetworking : Photon.MonoBehaviour {

	// Use this for initialization
	void Awake () {
		PhotonNetwork.networkingPeer.DisconnectTimeout = 30000;
		PhotonNetwork.networkingPeer.SentCountAllowance = 15;
	}
}
