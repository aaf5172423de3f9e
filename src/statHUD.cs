/*
 * Holds the heads-up display's layout and updates its health and magic bars. It is a plain
 * serializable class, not a component, so its Update runs only when another object calls it. The
 * constructor fills the loc rectangles by CHUD index. setFraction turns current and maximum values
 * into label text, gold text and clamped fractions, which become bar widths. The static hudOn flag
 * is shared by every instance and is also switched on by the stat-allocation controller.
 */
using UnityEngine;
using AdvancedInspector;
using System;

[Serializable]
[AdvancedInspector(InspectDefaultItems = true)]
public class statHUD
{
	public GUIStyle underlay;
	public GUIStyle underlay2;

	public const float healthGUIWidth = 190f;
	public const float magicGUIWidth = 144f;
	public const float expGUIWidth = 171.58f;

	public bool followCursor = false;

	public Texture2D followImage;

	public Vector2 followWidthHeight;

    public static bool hudOn = false;

    [NonSerialized]
    public Rect[] loc = new Rect[(int)CHUD.max];
	private Rect hpBar;
	private Rect spBar;
    [NonSerialized]
    public int currentSelectedSpell = -1;

    [NonSerialized]
    public CombatController combatInstance;

	private float hpFraction;
	private float spFraction;
	private float expFraction;

	public Texture2D statusEffectImage; 

	public Rect statusEffectPos;

    private GameObject player;

    public UISprite healthBar;
    public UISprite magicBar;
    public UILabel healthText;
    public UILabel magicText;
    public UILabel staminaText;

    public GameObject actionBar;
    public GameObject chatWindow;
    public GameObject characterWindow;

    public String[] values = new string[3];

    public Texture[] textures = new Texture[6];

    public statHUD()
	{
		
		loc[(int)CHUD.healthBG] = new Rect(1.889018f, 2.29f, 256.49f, 57);
		loc[(int)CHUD.health] = new Rect(3.02f, 57.6f, 196.4f, 45);
		loc[(int)CHUD.spText] = new Rect(4.2f, 13.8f, 240, 18.43f);
		loc[(int)CHUD.spGood] = new Rect(9.2f, 30.17f, 172.63f, 15.1f);
		loc[(int)CHUD.expGood] = new Rect(9f, 59.3f, expGUIWidth, 15.03f);
		loc[(int)CHUD.staminaText] = new Rect(-32.9f, 103, 0, 0);
		loc[(int)CHUD.healthText] = new Rect(-15.96f, 8.6f, 0, 0);
		loc[(int)CHUD.magicText] = new Rect(-23.5f, 54.83f, 25.3f, 0);
		loc[(int)CHUD.statusEffect] = new Rect(-4.010293f, -48f, 333.1345f, 149.7105f);
		loc[(int)CHUD.selectIndicatorLeft] = new Rect(12.5f, 93.32f, 20, 20);
        loc[(int)CHUD.minimap] = new Rect(247.2f, 2.6f, 103.8f, 90);
        loc[(int)CHUD.chat] = new Rect(0, 488.6f, 253.9f, 111.8f);
    }

	/// <summary>
	/// Not a component: centralGUI registers this on the "Toggle HUD" key.
	/// </summary>
	public void Update()
	{
		if (cInput.GetKeyUp("Toggle HUD"))
		{
			// Uses the cached player when there is one, and otherwise needs a Player-tagged object
			// in the scene; with neither, the key release does nothing.
			if (player != null || GameObject.FindWithTag("Player"))
			{
				hudOn = !hudOn;

				if (player == null)
				{
					player = GameObject.FindWithTag("Player");
				}

				// Each of these lines flips the renderer's current state rather than setting it
				// from hudOn, and the chat flag below is flipped the same way.
				player.GetComponent<PlayerController>().RemoteTags[(int)PlayerController.Player_Ares_Tags.SWORD].GetComponent<Renderer>().enabled = !player.GetComponent<PlayerController>().RemoteTags[(int)PlayerController.Player_Ares_Tags.SWORD].GetComponent<Renderer>().enabled;
                player.GetComponent<PlayerController>().RemoteTags[(int)PlayerController.Player_Ares_Tags.SHIELD].GetComponent<Renderer>().enabled = !player.GetComponent<PlayerController>().RemoteTags[(int)PlayerController.Player_Ares_Tags.SHIELD].GetComponent<Renderer>().enabled;
                GOD.guiHolder.showChat = !GOD.guiHolder.showChat;
			}
		}
	}

    public void setFraction(int _curHp, int _maxHp, int _curSp, int _maxSp, int _curStamina)
    {
        healthText.text = _curHp + " / " + _maxHp;
        magicText.text = _curSp + " / " + _maxSp;
        staminaText.text = _curStamina + "%";

        // The "#,#" format adds group separators, e.g. 12345 becomes "12,345 GP", but it turns
        // zero into an empty string, so zero and negative gold take the fixed "0 GP" branch.
        if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold > 0)
        {
            values[0] = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold.ToString("#,#") + " GP";
        }
        else
        {
            values[0] = 0 + " GP";
        }

        // Clamp01 keeps the fractions between 0 and 1. For example, 50 of 200 HP gives 0.25, so
        // the health width is 190 × 0.25 = 47.5.
        hpFraction = Mathf.Clamp01((float)_curHp / (float)_maxHp);
        spFraction = Mathf.Clamp01((float)_curSp / (float)_maxSp);

		// Without a combat instance expFraction keeps its last value, which starts at 0, so the
		// experience bar width stays as it was.
		if (combatInstance != null)
		{
			expFraction = Mathf.Clamp01((float)GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Exp / (float)GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().ReqExp);
		}

        setRightHealthWidth(healthGUIWidth * hpFraction);
        setRightMagicWidth(magicGUIWidth * spFraction);
        setLocWidth((int)CHUD.expGood, expGUIWidth * expFraction);
    }

    public void setLocWidth(int val, float amount)
    {
        loc[val].width = amount;
    }

    public void setRightHealthWidth(float amount)
    {
        // The width is stored as an offset from -200, and the cast truncates toward zero: a width
        // of 47.5 gives -152.5, which becomes -152.
        float newOffset = -200 + amount;

        healthBar.rightAnchor.absolute = (int)newOffset;
    }

    public void setRightMagicWidth(float amount)
    {
        float newOffset = -205 + amount;

        magicBar.rightAnchor.absolute = (int)newOffset;
    }

    public float getWidth(int val)
    {
        return loc[val].width;
    }

    /// <summary>
    /// Returns the stored anchor offset, which is -200 plus the width last set, not the width
    /// itself; getMagicWidth works the same way from -205.
    /// </summary>
    public float getHealthWidth()
    {
        return healthBar.rightAnchor.absolute;
    }

    public float getMagicWidth()
    {
        return magicBar.rightAnchor.absolute;
    }
}
