/*
 * Shows an NPC's lines one at a time: Talk is bound to the Interact key in Start and unbound in
 * OnDestroy, and each press within ActivationDistance of the main player sends the current line as
 * a system message.
 */
using UnityEngine;

public class npcChat : MonoBehaviour {
	public string Name;
	public int CurrentMessage = 0;
    public string[] instances;
    public bool ChatOnClick = false;

    public bool CanContinueTalking = true;
    public bool LoopWhenFinished = true;

	public float ActivationDistance = 1f;

	void Start()
	{
        GOD.InputHolder.Add("Interact", Talk, KeyState.Up);

        if (GetComponent<ShopController>())
        {
            ActivationDistance = GetComponent<ShopController>().ActivationDistance;
        }
	}

    void OnDestroy()
    {
        GOD.InputHolder.Remove("Interact", Talk);
    }

	void Talk()
	{
		if (GOD.mainPlayer != null)
		{
			// Once every line has been shown, looping restarts at the first; without looping,
			// later presses send nothing.
			if (CurrentMessage >= instances.Length && LoopWhenFinished)
			{
				CurrentMessage = 0;
			}
			if(Vector3.Distance(this.transform.position, GOD.mainPlayer.transform.position) < ActivationDistance && CurrentMessage < instances.Length)
			{
				GOD.SendSystemMessage(Name, instances[CurrentMessage]);
				if (CanContinueTalking == true)
				{
					if ((!LoopWhenFinished && CurrentMessage < instances.Length) || LoopWhenFinished)
					{
						CurrentMessage++;
					}
				}
			}
		}	
	}
}
