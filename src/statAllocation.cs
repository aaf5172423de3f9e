/*
 * Keeps a stat-panel controller alive across scene loads and switches the stats view on the object
 * tagged "GuiGod". Awake caches tagged objects and a smaller-font style. Start lays out the button
 * rectangles. Update watches for the player and, once it appears, turns on the shared HUD flag.
 * turnOn, turnOff and toggle write centralGUI.showStats on the cached GuiGod object.
 */
using UnityEngine;
using System;

public class statAllocation : Photon.MonoBehaviour
{
	public GUIStyle style;
	[NonSerialized]
	public GUIStyle tempStyle;

	public GameObject player;
	public int subTractAmount;
	public GameObject guiController;
	private GameObject gGod;
	public GameObject guiValues;
	[NonSerialized]
	public Rect[] buttonRect = new Rect[17];

	[NonSerialized]
	public Rect backgroundRect = new Rect(239, 283, 534, 300);
	public Rect windowPos;

	public int phyAtkBoost;
	public int phyDefBoost;
	public int darknessBoost;
	public int fireBoost;
	public int hpBoost;
	public int magicAccBoost;
	public int magicDefBoost;
	public int magicBoost;
	public int spBoost;
	public int speedBoost;
	public int thunderBoost;
	public int waterBoost;
	public int phyAccBoost;
	public int woodBoost;
	public int earthBoost;

	public Texture2D background;

	public bool statHUDToggled = false;

    public enum statName
	{
		maxHp = 0,
		maxSp = 1,
		water = 2,
		wood = 3,
		darkness = 4,
		earth = 5,
		fire = 6,
		thunder = 7,
		magAcc = 8,
		magAtk = 9,
		magDef = 10,
		magEva = 11,
		phyAcc = 12,
		phyAtk = 13,
		phyDef = 14,
		phyEva = 15,
		curHealth = 16,
		curSP = 17,
		lvl = 18,
		EXP = 19,
		lvlAtExp = 20,
		healRate = 21,
	}

	public int[] vHolder = new int[16];

    public void Awake()
	{
		// Keeps this object, and the references cached below, alive when a new scene loads.
		DontDestroyOnLoad(this.gameObject);
		guiController = GameObject.FindWithTag("GUIController");
		gGod = GameObject.FindWithTag("GuiGod");
		guiValues = GameObject.FindWithTag("mainHUD");

		// A copy, so shrinking its font leaves the inspector style untouched.
		tempStyle = new GUIStyle(style);
		tempStyle.fontSize = 10;


	}

		/// <summary>
		/// Lays out two columns of eight zero-sized rectangles, at x 370.2 and 643.9, each 40 units
		/// apart starting at y 306.56, plus one extra rectangle at index 16.
		/// </summary>
		public void Start()
	{

        #region buttons / plusButtons
        //buttons!
        buttonRect[0] = new Rect(370.2f, 306.56f, 0, 0);
		buttonRect[1] = new Rect(370.2f, 346.56f, 0, 0);
		buttonRect[2] = new Rect(370.2f, 386.56f, 0, 0);
		buttonRect[3] = new Rect(370.2f, 426.56f, 0, 0);
		buttonRect[4] = new Rect(370.2f, 466.56f, 0, 0);
		buttonRect[5] = new Rect(370.2f, 506.56f, 0, 0);
		buttonRect[6] = new Rect(370.2f, 546.56f, 0, 0);
		buttonRect[7] = new Rect(370.2f, 586.56f, 0, 0);

		buttonRect[8] = new Rect(643.9f, 306.56f, 0, 0);
		buttonRect[9] = new Rect(643.9f, 346.56f, 0, 0);
		buttonRect[10] = new Rect(643.9f, 386.56f, 0, 0);
		buttonRect[11] = new Rect(643.9f, 426.56f, 0, 0);
		buttonRect[12] = new Rect(643.9f, 466.56f, 0, 0);
		buttonRect[13] = new Rect(643.9f, 506.56f, 0, 0);
		buttonRect[14] = new Rect(643.9f, 546.56f, 0, 0);
		buttonRect[15] = new Rect(643.9f, 586.56f, 0, 0);

		buttonRect[16] = new Rect(487.5f, 303.5f, 0, 0);
        #endregion
		}

		// Update is called once per frame
		public void Update()
	{
		// Searches by tag every frame until a Player-tagged object exists; statHUDToggled then
		// stops further searches and keeps hudOn from being forced on again.
		if (GameObject.FindWithTag("Player") && (!statHUDToggled))
		{
			statHUD.hudOn = true;
			statHUDToggled = true;
			player = GameObject.FindWithTag("Player");
		}
	}

	public void turnOn()
	{
		player = GameObject.FindWithTag("Player");
		gGod.GetComponent<centralGUI>().showStats = true;
	}
	public void turnOff()
	{
		// Clears the pending amount whenever the panel closes.
		subTractAmount = 0;

		gGod.GetComponent<centralGUI>().showStats = false;


	}

	public void toggle()
	{
		gGod.GetComponent<centralGUI>().showStats = !gGod.GetComponent<centralGUI>().showStats;
	}
}
