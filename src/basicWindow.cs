/*
 * Draws a nine-slot item panel with immediate-mode GUI, laid out for a 1024x768 canvas and scaled
 * to the real screen. Releasing the i key toggles it, but only while an object tagged Player
 * exists; opening and closing send chatOff and chatOn to this GameObject. setItem fills a slot's
 * name and count, and clicking a slot not labelled "empty" sends check on a left click or delete
 * on a right click, with the slot index. With displayNot set, hovering a slot opens a small stats
 * window.
 */
using UnityEngine;

public class basicWindow : MonoBehaviour
{

	public GUIStyle valueStyle;
	Matrix4x4 tMatrix;
	public GUIStyle style;
	public GUIStyle backStyle;
	public GameObject player;
	public GameObject guiController;
	public int num;
	public string nameI;
	public string rarity;
	public string stat;
	public string valueStat;
	public string myName;
	public bool displayNot;

	public GUIStyle miscStyle;

	public string[] value = new string[9];
	Rect[] valueLoc = new Rect[9];
	public string[] backText = new string[2];
	public Rect[] backTextLoc = new Rect[2];
	public Texture[] background = new Texture[2];
	Rect[] backgroundLoc = new Rect[2];
	Rect[] miscLoc = new Rect[4];
	public bool on;
	
	/// <summary>
	/// Design resolution; OnGUI divides the screen size by these to get its scale.
	/// </summary>
	int width = 1024;
	int height = 768;

	public string[] items = new string[9];
	public Rect[] itemPos = new Rect[9];
	

	public string statusInfo1  = "Physical Atk: ";
	public string statusInfo2  = "Class: ";
	public string statusInfo3 = "Required Lvl: ";
	
	// Use this for initialization
	void Awake () {
		guiController = GameObject.FindWithTag("GUIController");
		backTextLoc[0] = new Rect(313.170300f, 279.639300f, 0f, 0f);
		backTextLoc[1] = new Rect(648.176100f, 280.796800f, 0f, 0f);
		backgroundLoc[0] = new Rect(246.878500f,183.828400f ,579.591599f,396.527800f);
		backgroundLoc[1] = new Rect(245.298100f, 604.759300f, 579.591599f, 130.520900f);
		miscLoc[0] = new Rect(712.903600f, 693.460600f, 0f, 0f);
		miscLoc[1] = new Rect(323.955900f, 693.460600f, 0f, 0f);
		miscLoc[2] = new Rect(712.903600f, 637.401400f, 0f, 0f);
		miscLoc[3] = new Rect(323.955900f, 636.076900f, 0f, 0f);
		for(int i =0;i<9;i++){
			// Rows are 25 units apart, starting one step below 300: slot 0 sits at y 325 and slot
			// 8 at y 525. Each is 120 by 16, with its count at x 600 on the same row.
			itemPos[i] = new Rect(334.5930f, 300+(25*(i+1)), 120, 16);
			valueLoc[i] = new Rect(600f, 300+(25*(i+1)), 120, 16);
		}
	}
	void turnOn(){
		player = GameObject.FindWithTag("Player");
		// SendMessage reaches every component on this GameObject, and Unity logs an error if none
		// has a chatOff method.
		SendMessage("chatOff");
		on = true;
	}
	void turnOff(){
		SendMessage("chatOn");
		on = false;
	}
	/// <summary>
	/// labelNum must be 0 to 8; an amount of 3 shows as "x3".
	/// </summary>
	void setItem(string item,int labelNum,int amount){
		items[labelNum] = item;
		value[labelNum] = "x"+amount;
	}
	void Update(){
		if(Input.GetKeyUp("i")){
			// The key is ignored while no Player-tagged object exists, so the panel can be neither
			// opened nor closed then.
			if(GameObject.FindWithTag("Player") != null){
				if(on ==true){
					turnOff();
				}
				else if(on ==false){
					turnOn();
				}
			}
		}
	}
	void OnGUI(){
		// Scales the 1024x768 layout to the screen. For example, a 2048x1536 screen gives factors
		// 2 and 2, so a rect at (600, 325) draws at (1200, 650).
		tMatrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1f * Screen.width / width, 1f * Screen.height / height, 1f));
		GUI.matrix = tMatrix;

		Event e;
		if(displayNot == true&& on){
			e = Event.current;
			for(int i =0;i<itemPos.Length;i++){
				// Strict bounds matching the 120 by 16 slot rects, so a pointer exactly on an edge
				// counts as outside.
				if(e.mousePosition.x < itemPos[i].x+120 && e.mousePosition.x > itemPos[i].x){
					if(e.mousePosition.y < itemPos[i].y+16 && e.mousePosition.y > itemPos[i].y){
						Rect cRect;
						// num records the hovered slot. The window uses id 0 at the pointer, 200
						// by 200, and is rebuilt on each GUI pass, so its returned rect is not
						// kept.
						num = i;
						cRect = new Rect(e.mousePosition.x, e.mousePosition.y, 200, 200);
						
						cRect = GUI.Window(0, cRect,DoMyWindow, "Stats");
					}
				}
			}
		}
		if(on){
			// Backgrounds are drawn first so the labels and buttons after them appear on top.
			GUI.DrawTexture(backgroundLoc[0], background[0], ScaleMode.StretchToFill);
			GUI.DrawTexture(backgroundLoc[1], background[1], ScaleMode.StretchToFill);
							
			GUI.Label(backTextLoc[0], backText[0], backStyle);
			GUI.Label(backTextLoc[1], backText[1], backStyle);
			GUI.Label(miscLoc[0], nameI, miscStyle);
			GUI.Label(miscLoc[1], rarity, miscStyle);
			GUI.Label(miscLoc[2], stat, miscStyle);
			GUI.Label(miscLoc[3], valueStat, miscStyle);
			for(int i =0;i<9;i++){
				GUI.Label(valueLoc[i], value[i], valueStyle);
			}
			// GUI.Button runs before the "empty" test, so an empty slot is still drawn and only
			// its click is ignored. Button 0 is the left mouse button and 1 the right; other
			// buttons do nothing.
			if (GUI.Button(itemPos[0],items[0],style)&&items[0] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 0);
					break;
					case 1:
					SendMessage("delete",0);
					break;
				}
			}
			if (GUI.Button(itemPos[1],items[1],style)&& items[1] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 1);
					break;
					case 1:
					SendMessage("delete",1);
					break;
				}
			}
			if (GUI.Button(itemPos[2],items[2],style)&& items[2] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 2);
					break;
					case 1:
					SendMessage("delete",2);
					break;
				}
			}
			if (GUI.Button(itemPos[3],items[3],style)&& items[3] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 3);
					break;
					case 1:
					SendMessage("delete",3);
					break;
				}
			}
			if (GUI.Button(itemPos[4],items[4],style)&& items[4] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 4);
					break;
					case 1:
					SendMessage("delete",4);
					break;
				}
			}
			if (GUI.Button(itemPos[5],items[5],style)&& items[5] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 5);
					break;
					case 1:
					SendMessage("delete",5);
					break;
				}
			}
			if (GUI.Button(itemPos[6],items[6],style)&& items[6] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 6);
					break;
					case 1:
					SendMessage("delete",6);
					break;
				}
			}
			if (GUI.Button(itemPos[7],items[7],style)&& items[7] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 7);
					break;
					case 1:
					SendMessage("delete",7);
					break;
				}
			}
			if (GUI.Button(itemPos[8],items[8],style)&& items[8] != "empty"){
				switch(Event.current.button){
					case 0:
						SendMessage("check", 8);
					break;
					case 1:
					SendMessage("delete",8);
					break;
				}
			}
		}
		
	}
	void DoMyWindow(int windowID) {
        // Rows sit 15 units apart inside the window, showing myName and the three status strings.
        GUI.Label(new Rect(0,15,200,20), "Name: "+myName);
		GUI.Label(new Rect(0,30,200,20), statusInfo1);
		GUI.Label(new Rect(0,45,200,20), statusInfo2);
		GUI.Label(new Rect(0,60,200,20), statusInfo3);
    }
}
