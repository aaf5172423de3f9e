/*
 * Serializable set of NGUI widgets and state for a mail window: username, subject and message
 * inputs with labels, selection, offset, reading flag and five message buttons.
 */
using UnityEngine;

[System.Serializable]
public class FlashMailUI
{
	public GameObject FlashMailObject;
	public UIInput UsernameInput;
	public UILabel UsernameLabel;
	public UIInput SubjectInput;
	public UILabel SubjectLabel;
	public UIInput MessageInput;
	public UILabel MessageLabel;
	public int CurrentlySelectedMessage;
	public int MessageOffset;
	public bool IsReading;
	public UIButton[] NewMessageButtons = new UIButton[5];
	public UILabel[] NewMessageLabels = new UILabel[5];
}
