/*
 * Drives an NGUI inventory window of 30 slots held in parallel arrays indexed by slot.
 * addToDeleteList toggles a slot's deletion mark on a right click, which NGUI reports as touch ID
 * -2. activateDeletion shows the delete and cancel overlay, and activateDeletionQuiet hides it and
 * clears every mark. A left click (ID -1) on the exit button flips ShowInventory on the centralGUI
 * found under the GuiGod tag.
 */
using UnityEngine;
using System.Collections;

public class inventoryGUI : Photon.MonoBehaviour
{
	/// <summary>
	/// clearInventory indexes the other slot arrays by the length of myInventoryIcons, so each
	/// needs at least as many entries.
	/// </summary>
	public UITexture[] myInventoryIcons = new UITexture[30];
	public ArrayList selectedForDeletion = new ArrayList();
	public int[] selectedForDeletionArray = new int[1];
	
	public UILabel[] consumableItemAmount = new UILabel[30];
	public UIButton[] inventoryItemButtons = new UIButton[30];
	public UITexture[] selectionTexture = new UITexture[30];
	public UITexture[] removeItemTextures = new UITexture[30];
	private centralGUI cGUI;
	private Vector3 defaultTP; //default tooltip position
	private Vector2 tooltipOffset = new Vector2(0.39f, 0.15f);
	
	public GameObject MainWindow;
	
	public UIWidget overlayWidget;
	public UILabel titleTooltip;
	public UILabel descriptionTooltip;
	public UILabel detailsTooltip;
	public UISprite tooltipSource;
	public Transform tooltipTransform;
	public UIButton exitButton;
	private Transform tooltipParent;
	public UISprite deleteFrame;
	public UISprite cancelFrame;
	
	private bool _tradeMode;
	public bool tradeMode{
		get { return _tradeMode; }
		set {_tradeMode = value;}
	}
	
	public void Awake()
	{
		cGUI = GameObject.FindWithTag("GuiGod").GetComponent<centralGUI>();
		exitButton.onClick.Add(new EventDelegate(toggleOn));
		
		
		// Starts with the overlay and all selection marks hidden.
		this.activateDeletionQuiet();
	}
	
	public void Start()
	{
		descriptionTooltip.text = string.Empty;
		titleTooltip.text = string.Empty;
		
		defaultTP = tooltipTransform.localPosition;
	}
	
	public void clearInventory()
	{		
		for(int i = 0; i < myInventoryIcons.Length; i++)
			
		{
			// Replaces the click list rather than appending to it, so earlier slot handlers are
			// dropped and each slot only opens the deletion overlay.
			inventoryItemButtons[i].onClick = new System.Collections.Generic.List<EventDelegate> ();
			inventoryItemButtons[i].onClick.Add(new EventDelegate(this.activateDeletion));
			myInventoryIcons[i].mainTexture = null;
			consumableItemAmount[i].text = string.Empty;
		}
	}
	
	public void activateDeletion()
	{
		// Only a right click shows the overlay, and only while it is hidden (alpha 0). The
		// buttons' default colors get full alpha so the frames stay visible in their normal state.
		if(UICamera.currentTouchID == -2 && overlayWidget.alpha == 0)
		{
			overlayWidget.alpha = 1;
			deleteFrame.alpha = 1;
			cancelFrame.alpha = 1;
			Color tempColor = deleteFrame.GetComponent<UIButton>().defaultColor;
			tempColor.a = 1f;
			deleteFrame.GetComponent<UIButton>().defaultColor = tempColor;
			
			Color tempColor2 = cancelFrame.GetComponent<UIButton>().defaultColor;
			tempColor2.a = 1f;
			cancelFrame.GetComponent<UIButton>().defaultColor = tempColor2;
		}
	}
	
	public void activateDeletionQuiet()
	{
		overlayWidget.alpha = 0f;
		deleteFrame.alpha = 0f;
		cancelFrame.alpha = 0f;

		Color tempColor = deleteFrame.GetComponent<UIButton>().defaultColor;
		// Zero alpha in the buttons' default colors keeps the frames transparent in their normal
		// button state as well.
		tempColor.a = 0f;
		deleteFrame.GetComponent<UIButton>().defaultColor = tempColor;
		
		Color tempColor2 = cancelFrame.GetComponent<UIButton>().defaultColor;
		tempColor2.a = 0f;
		cancelFrame.GetComponent<UIButton>().defaultColor = tempColor2;
		
		foreach(UITexture selectionTexts in selectionTexture)
		{
			selectionTexts.enabled = false;	
		}
		// A fresh list drops every pending selection.
		selectedForDeletion = new ArrayList();
	}
	
	public void addToDeleteList(int value)
	{
		if(UICamera.currentTouchID == -2)
		{
			// A right click selects the slot for deletion, a second one deselects it.
			if(!selectedForDeletion.Contains(value))
			{
				selectionTexture[value].enabled = true;
				selectedForDeletion.Add(value);
			}
			else
			{
				selectionTexture[value].enabled = false;
				selectedForDeletion.Remove(value);
			}
		}
	}
	
	/// <summary>
	/// Returns a delegate for the first inventory item with exactly this name, which invokes that
	/// item's use entry for its type. Returns null when no item matches.
	/// </summary>
	public EventDelegate findItem(string name)
	{
		for(int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count;i++)
		{
			RPGBox.Items.Item item = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items[i];
			if(GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items[i].name == name)
				
				return new EventDelegate(item.use[item.type].Invoke);

		}
		return null;
	}
	
	public void toggleOn()
	{
		if(UICamera.currentTouchID == -1)
		{
			// Fetches centralGUI again each time before flipping ShowInventory.
			cGUI = GameObject.FindWithTag("GuiGod").GetComponent<centralGUI>();
			cGUI.ShowInventory = !cGUI.ShowInventory;
		}
	}
}
