/*
 * Lets the player open and close the shop with this ShopID while standing within
 * ActivationDistance. It shows a hover hint while the player is in range and closes the shop
 * window once the player walks away.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {

    public int ShopID;
    public float ActivationDistance = 2f;
    public string HoverText = "[e] to shop.";

    void Start () {
        GOD.InputHolder.Add("Interact", new System.Action(ActivateShop), KeyState.Up);
	}

    void OnDestroy()
    {
        GOD.InputHolder.Remove("Interact", new System.Action(ActivateShop));
    }
	
	void LateUpdate () {
        // Closes the window only when this controller's shop is the open one, so another shop's
        // window is left alone.
        if (GOD.mainPlayer != null && Vector3.Distance(GOD.mainPlayer.transform.position, transform.position) > ActivationDistance && GOD.guiHolder.ShowShop && GOD.ShopHolder.ActiveShop == ShopID)
        {
            GOD.guiHolder.ShowShop = false;
        }
	}

    void OnGUI()
    {
        if (GOD.mainPlayer != null && Vector3.Distance(transform.position, GOD.mainPlayer.transform.position) < ActivationDistance)
        {
            GUILayout.Space(Screen.height - 175);
            GUILayout.BeginHorizontal();
            GUILayout.Space(Screen.width - 130);
            GUILayout.Label(HoverText);
            GUILayout.EndHorizontal();
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, ActivationDistance);
    }

    public void turnOff(){
        GOD.guiHolder.ShowShop = false;
    }

    void ActivateShop()
    {
        if (centralGUI.isTyping) { return; }
        if (GOD.mainPlayer == null || Vector3.Distance(GOD.mainPlayer.transform.position, transform.position) > ActivationDistance) {return;}
        
        GOD.ShopHolder.ActiveShop = ShopID;
        // ActiveShop is set before the toggle so that LateUpdate can tell which controller opened
        // the window.
        GOD.guiHolder.ShowShop =! GOD.guiHolder.ShowShop;
    }
}
