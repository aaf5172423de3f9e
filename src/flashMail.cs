/*
 * Keeps a fixed mailbox of 50 slots, where a null slot is free, and moves mail through GOD.
 * Opening the window clears every slot and then calls GOD.GetMail. Incoming network mail takes the
 * first free slot and is stored with GOD.AddMail. Deleting clears the slot and calls
 * GOD.DeleteMail. The toggle key is registered on the InputManager of the same object.
 */
using UnityEngine;
using System;

public class flashMail : MonoBehaviour {

	[System.Serializable]
	public class mail{
		public string Message; //The letter
		public string Sender;  //The Sender
		public string Subject; //The subject
		public DateTime SendDate; //When it was sent
		public bool Show = false;				
		public bool CanRemove = true;

		public mail(string message, string sender, string subject, DateTime sendDate)
		{
			Message = message;
			Sender = sender;
			Subject = subject;
			SendDate = sendDate;
		}
	}
	
	// Flags
	public bool NewMessage = false;
	bool IsSending = false;
	int ActiveMessage;

	[NonSerialized]
	public mail[] myMessages = new mail[50];

	public void Start(){
		GetComponent<InputManager>().Add("Flash Mail", new System.Action(Toggle), KeyState.Up);
	}

	/// <summary>
	/// Copies only the two flags; the message slots are not copied.
	/// </summary>
	public void Copy(flashMail original){
		NewMessage = original.NewMessage;
		ActiveMessage = original.ActiveMessage;
	}

	public void SetupMail(){
        for (int i = 0; i < myMessages.Length; i++)
        {
            myMessages[i] = null;
        }
        GOD.GetMail();
	}

	/// <summary>
	/// Calls GOD.AddMail for every index, empty slots included.
	/// </summary>
	public void SaveAllMail(){
        for (int i = 0; i < myMessages.Length; i++)
			GOD.AddMail(i);
	}

	void Toggle(){
		bool tEnabled = GOD.guiHolder.ShowMail;
		// Opening loads the stored mailbox.
		if (tEnabled) Close(); else Open();
	}
	
	void Open(){
		// Loaded before the window lists it.
		SetupMail();
		GOD.guiHolder.ShowMail = true;
	}
	
	void Close(){
		GOD.guiHolder.ShowMail = false;
	}

	/// <summary>
	/// Returns the lowest null index, or -1 when all 50 slots hold mail.
	/// </summary>
	public int FindEmptySlot()
	{
		for (int i = 0; i < myMessages.Length; i++)
		{
			if (myMessages[i] == null) { return i; }
		}
		return -1;
	}

    public void Delete(mail tMail)
    {
        for (int i = 0; i < myMessages.Length; i++)
        {
            // A deleted slot is free again.
            if (myMessages[i] == tMail) { myMessages[i] = null; break; }
        }
        GOD.DeleteMail(tMail);
    }

    public void Delete(int mID)
    {
        GOD.DeleteMail(myMessages[mID]);
        myMessages[mID] = null;
    }

    public void SendMail(string message, string receiver, string subject)
    {
        GameObject receiverObj = GOD.FindPlayer(receiver);
        GOD.netController.SendFlashMail(message,GOD.username, receiver, subject);
        Close();
    }

    /// <summary>
    /// With no free slot the message is dropped and no flag changes. Otherwise it is stamped with
    /// this client's local time, marked Show and flagged as new.
    /// </summary>
    public void ReceiveMailNetwork(string message, string sender, string subject)
    {
        if (FindEmptySlot() != -1)
        {
            int tSlot = FindEmptySlot();
            myMessages[tSlot] = new mail(message, sender, subject, DateTime.Now);
            myMessages[tSlot].Show = true;
            GOD.AddMail(tSlot);
            NewMessage = true;
            IsSending = false;
            Close();
        }
    }
}
