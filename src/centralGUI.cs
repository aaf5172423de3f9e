/*
 * Runs the client's on-screen interface from one component: chat, warp gate keywords, character
 * customization, login, shop, options, stats, HUD, party, mail, trade and inventory. Boolean
 * properties open and close panels, and their setters switch GameObjects, camera panning,
 * locomotion and the combat flag. OnGUI, or OnVRGUI when RPGCamera.oculusActive is set, calls a
 * per-panel method on every GUI event for each open panel, and those methods copy live game state
 * from the static GOD holder into NGUI labels, textures and buttons. While a panel is open its
 * per-event method turns CombatController.AllowCombat off outside the root town, and its setter
 * turns it back on when the panel closes, outside the root town or for an admin. Chat entries, the
 * active tab and the typing flag are static, so they are shared with any code that posts chat.
 */
using UnityEngine;
using RPGBox.Beings;
using RPGBox.Items;
using System.Collections;
using System.Collections.Generic;
using RPGBox.Storage;
using RPGBox.Magic;
using RPGBox.Party;
using System;

/// <summary>
/// Derives from VRGUI: OnGUI hands over to the base OnGUI when RPGCamera.oculusActive is set, and
/// OnVRGUI is overridden to draw the same panels in that mode. Most public methods are button or
/// key handlers. Each one changes a property or a GameObject here, or forwards to a controller on
/// GOD.mainPlayer, so most of them assume a spawned main player.
/// </summary>
public class centralGUI : VRGUI
{
				/// <summary>
				/// Root object of the chat panel. The showChat setter activates it, and ShowDeathUI
				/// and CloseDeathUI also set it directly.
				/// </summary>
				public GameObject chatGameObject;
				private string currentFocus;
				public static Vector2 chatScrollPosition;
				/// <summary>
				/// Chat text display. chatGUI copies its current text into inputField and then
				/// replaces it with the whole chat history rebuilt for the active tab.
				/// </summary>
				public UILabel chatLabel;
				/// <summary>
				/// Chat text box. sendChat empties it, and RemoveChatFocus, which Awake subscribes
				/// to warp start, takes focus off it.
				/// </summary>
				public UIInput chatInput;
				public GUISkin skin;
				public GameObject spawner;
				public GameObject adminUI;
				public bool wasFocused;
				public UIScrollView sPanel;
				/// <summary>
				/// Warp controller for the gate screen. ShowWarp plays its warpIn or warpOut clip
				/// on its AudioSource, and altWarp reads its root-town flag and the distance to the
				/// nearest gate.
				/// </summary>
				public warpingGod PrimaryWarp;
				private bool showWarp;
				/// <summary>
				/// Gate selection panel, shown and hidden by ShowWarp together with the warp
				/// sounds.
				/// </summary>
				public GameObject ChaosGateUI;
				/// <summary>
				/// Filled by UpdateKeywords from the warp field that GOD.warpHolder.GetField
				/// returns. Both labels keep their old text when GetField returns null.
				/// </summary>
				public UILabel LevelLabel;
				public UILabel ElementLabel;
				/// <summary>
				/// Three keyword columns, filled from the x, y and z keyword lists of
				/// GOD.warpHolder. Only element 0 of each column is resized by SetCurrentKeyword.
				/// </summary>
				public UILabel[] KeywordLabelsA;
				public UILabel[] KeywordLabelsB;
				public UILabel[] KeywordLabelsC;
				/// <summary>
				/// Base font size for keyword labels, taken in Awake from KeywordLabelsA[1], so
				/// that array needs at least two entries before Awake runs. SetCurrentKeyword adds
				/// 2 to it for the highlighted column.
				/// </summary>
				private int DefaultKeywordFontSize;



				/// <summary>
				/// Prompt that OpenWarpRequest fills and shows and CloseWarpRequest hides. Nothing
				/// else here changes it.
				/// </summary>
				public GameObject warpRequestWindow;
				public UILabel warpRequestLabel;
				public UIButton warpRequestAccept;
				public UIButton warpRequestDecline;

				//customization
				public customizationGUI primaryCustomization;
				/// <summary>
				/// Customization panel that the ShowCustomization setter activates and deactivates.
				/// </summary>
				public GameObject customizationWindow;
				/// <summary>
				/// Scratch reference that Next, Previous, NextColor and PreviousColor set to the
				/// customization object selected when the button was pressed. Their admin-only and
				/// worn checks read it.
				/// </summary>
				private ArmorData custObject;
				private bool showCustomization;
				/// <summary>
				/// These five arrays are matched by position with the CustomizationController's
				/// myCustomizationOptions: the clicked button's index in its array is the option
				/// index, so each array must list its buttons in the same order as the options.
				/// </summary>
				public GameObject[] CustomizationButtons;
				public GameObject[] CustomizationColorNextButtons;
				public GameObject[] CustomizationColorPreviousButtons;
				public GameObject[] CustomizationNextButtons;
				public GameObject[] CustomizationPreviousButtons;

				//login
				public LoginController primaryLogin;
				/// <summary>
				/// GetUsername reads this label's text, not the input's value, so the input must
				/// write its text into this label.
				/// </summary>
				public UILabel LoginUsernameLabel;
				public UIInput LoginUsernameInput;
				public UIInput LoginPasswordInput;
				public UILabel LoginNotificationLabel;
				public UILabel UsersOnlineLabel;
				/// <summary>
				/// Shown by ActivateConnectingWindow while a login is in progress. LoginGui hides
				/// it as soon as GOD.mainPlayer exists.
				/// </summary>
				public GameObject LoginConnectingWindow;
				public GameObject LoginAlphaKeyWindow;
				public GameObject LoginNotificationWindow;
				public GameObject LoginWindow;
				public GameObject LoginMain;

				//inventory
				public GameObject InventoryWindow;
				/// <summary>
				/// Reset to zero in Awake because statics outlive the component. No shown code
				/// reads it.
				/// </summary>
				public static Vector2 invScrollPosition;
				private bool showInventory;
				/// <summary>
				/// InventoryGui writes these three labels for whichever non-empty bag slot is
				/// hovered.
				/// </summary>
				public UILabel InventoryTooltipTitle;
				public UILabel InventoryTooltipDetails;
				public UILabel InventoryTooltipDescription;
				/// <summary>
				/// statGUI writes these three labels for whichever filled equipment slot is
				/// hovered.
				/// </summary>
				public UILabel StatsTooltipTitle;
				public UILabel StatsTooltipDetails;
				public UILabel StatsTooltipDescription;
				/// <summary>
				/// Rewritten by InventoryGui on every GUI event with the inventory's Gold followed
				/// by " GP".
				/// </summary>
				public UILabel GoldLabel;
				public Transform InventoryTooltipTransform;
				public UISprite InventoryTooltipWindow;
				public Transform StatsTooltipTransform;
				public UISprite StatsTooltipWindow;

				//shop
				public static Vector2 shopScrollPosition;
				private bool showShop;
				public GameObject shopWindow;
				/// <summary>
				/// Mode button text. UpdateShop writes "BUY" while shopData.IsSelling is set and
				/// "SELL" otherwise, so it names the other mode.
				/// </summary>
				public UILabel sellText;


				public questGiver primaryQuest;
				private bool _showQuest;

				/// <summary>
				/// Backing fields for the options menu and the options panel. The showOptions
				/// setter keeps the menu at the opposite value of the panel.
				/// </summary>
				private bool _showOptionsMenu;
				private bool _showOptions;

				public GameObject optionSelectionWindow;

				public statAllocation primaryStat;
				private bool _showStats;
				public UIButton statExitButton;
				public GameObject statWindow;
				public UILabel playerName;
				public UILabel mainStatText;

				//holder window
				public GameObject primaryHUDGameObject;
				/// <summary>
				/// Hidden and shown together with primaryHUDGameObject by the showHud setter, and
				/// directly by the death UI methods.
				/// </summary>
				public GameObject actionBarGameObject;
				//popup list for party:
				public GameObject RightClickParent;
				public GameObject RightClickChild;

				//quest/inventory buttons
				public UIButton invButton;
				public UIButton questButton;

				//tooltip
				public UILabel tooltipTitleUI;
				public UILabel tooltipDetailsUI;
				public UILabel tooltipDescriptionUI;
				public Transform tooltipRootUI;

				//xp counter
				public UILabel xpCounter;
				/// <summary>
				/// Online user list. While showOnlineUsers is set, debugUI activates the holder and
				/// rewrites userList on every GUI event.
				/// </summary>
				public GameObject onlineUserHolder;
				public bool showOnlineUsers;
				private bool _showEventWindow = false;
				public UILabel userList;
				/// <summary>
				/// Refilled by debugUI on each call with every object tagged "People".
				/// </summary>
				private GameObject[] allDebugPlayers;

				/// <summary>
				/// Found by tag on the first showMiniMap set and cached from then on.
				/// </summary>
				private GameObject minimap;

				public GameObject DisconnectWindow;
				public UIPanel playerStatPanel;

				//trading
				public GameObject tradeWindow;
				public GameObject tradeRequestWindow;
				public UISprite TradeInventoryTooltipWindow;
				public UILabel TradeInventoryTooltipTitleUI;
				public UILabel TradeInventoryTooltipDetailsUI;
				public UILabel TradeInventoryTooltipDescriptionUI;
				public UISprite TradingItemsTooltipWindow;
				public UILabel TradingItemsTooltipTitle;
				public UILabel TradingItemsTooltipDetails;
				public UILabel TradingItemsTooltipDescription;
				/// <summary>
				/// TradeUI writes both GP labels from the local and the remote TradeController's
				/// GpSending.
				/// </summary>
				public UILabel myGpLabel;
				public UILabel theirGpLabel;
				public UIButton tradeButton;
				public UIButton cancelButton;
				public UIButton closeWindow;
				public UIButton addGP;
				public UIButton removeGP;
				/// <summary>
				/// TradeUI enables and fills this label while either side has accepted.
				/// TradeWindowOff and SetupTrade turn it off.
				/// </summary>
				public UILabel waitingLabel;
				/// <summary>
				/// Shared by trade and party requests: TradeRequestWindowOn and both
				/// PartyRequestWindowOn overloads rewrite this label and clear and rebind the
				/// accept button before showing tradeRequestWindow.
				/// </summary>
				public UILabel tradeRequestLabel;
				public UIButton tradeRequestAcceptButton;
				public UIButton tradeRequestDeclineButton;

				//tooltip
				public UILabel titleTooltip;
				public UILabel descriptionTooltip;
				public UILabel detailsTooltip;
				public Transform tooltipTransform;
				public Transform tooltipTransformParent;
				[System.NonSerialized]
				public Vector3 defaultTP;

				//trading inventory
				public int _gpValue;
				public UILabel gpLabel;
				public GameObject gpEditWindow;

				//mail
				private bool showMail;
				/// <summary>
				/// Mail panel data: labels, inputs, buttons, the scroll offset and the selected
				/// message index, all used by the mail methods near the end of the class.
				/// </summary>
				public FlashMailUI FlashMailData;



				/// <summary>
				/// Party frame. partyUI holds slot 1, which shows Members[1], and secondMemberUI
				/// holds slot 2, which shows Members[2].
				/// </summary>
				public GameObject partyUI;
				public GameObject secondMemberUI;

				/// <summary>
				/// Slot 1 widgets: hudGUI sets the name label's text, the HP and SP numbers as
				/// "current/max", and bar widths scaled from healthStartingWidth.
				/// </summary>
				public UILabel member1;
				public UISprite health1;
				public UISprite sp1;
				public UILabel health1NumValue;
				public UILabel sp1NumValue;

				public UILabel member2;
				public UISprite health2;
				public UISprite sp2;
				public UILabel health2NumValue;
				public UILabel sp2NumValue;

				/// <summary>
				/// Full width of a party bar, taken from health1 in Awake. hudGUI multiplies it by
				/// current over max, for example 100 × (45 / 60) = 75, cast down to int.
				/// </summary>
				private int healthStartingWidth;

				/// <summary>
				/// Map system component cached by the minimapOn setter from the object tagged
				/// "minimap".
				/// </summary>
				private KGFMapSystem kMinimap;

				private bool _minimapOn = false;
				/// <summary>
				/// Shown by ShowDeathUI and hidden by CloseDeathUI.
				/// </summary>
				public GameObject deathWindow;
				public UIButton deathAccept;
				public UIButton deathDecline;

				private bool _showMiniMap = false;
				/// <summary>
				/// Pending party invite. The PartyRequestWindowOn overloads store the inviter and,
				/// for an existing party, its other member; AcceptPartyInvite reads them, and an
				/// empty JoiningOtherName means a new two-person party.
				/// </summary>
				private string JoiningSenderName = string.Empty;
				private string JoiningOtherName = string.Empty;
				private int JoiningPartyId = -1;

				//targets
				public GameObject enemyHealth;
				public UISprite enemyHealthBar;
				public float enemyHealthBarWidth = 82;

				//warping gui
				public string warpLocationName;
				public GameObject warpDisplayUI;
				public UILabel warpDisplayLabel;

				/// <summary>
				/// Starts true, but Awake sets showChat to false, so the chat starts hidden.
				/// </summary>
				private bool _showChat = true;
				/// <summary>
				/// Reference resolution for custGUI's scaling matrix. A 1600×900 screen scales GUI
				/// coordinates by 2 on x and 1.5 on y.
				/// </summary>
				private int width = 800;
				private int height = 600;
				/// <summary>
				/// Tab highlight sprites and unread flags. chatGUI indexes these arrays differently
				/// from activeTab: tab 1 uses index 0, tab 3 index 1, tab 2 index 2 and tab 0 index
				/// 3.
				/// </summary>
				public UISprite[] chatTabs = new UISprite[4];
				public bool[] newMessage = new bool[4];
				public GUISkin[] skinCol = new GUISkin[5];
				public bool logChatNow = true;
				Rect window = new Rect(694.6f, 598.5f, 324.0f, 160.8f);
				Rect windowText = new Rect(694.6f, 737.0f, 324.0f, 21.3f);
				/// <summary>
				/// Scaling matrix rebuilt by custGUI on each call and assigned to GUI.matrix.
				/// </summary>
				private Matrix4x4 tMatrix;
				/// <summary>
				/// Group area in 800×600 space for the customization window. Positions drawn inside
				/// custWindow are relative to its corner.
				/// </summary>
				private Rect windowRect = new Rect(-59.9f, -37.9f, 920.4f, 674.1f);
				/// <summary>
				/// Drag area for turning the preview. custWindow widens it on x to 278.23–796.2
				/// (xMin + 60 and xMax + 90), keeps y at 109.6–606.45 and splits left from right at
				/// the center x of 462.215.
				/// </summary>
				private Rect theCharPos = new Rect(218.23f, 109.6f, 487.97f, 496.85f);
				private Rect custPos = new Rect(118.1f, 58.52f, 95.1f, 26.4f);
				private Rect submitButtonPos = new Rect(412.2f, 596.2f, 84.0f, 29.9f);
				private Rect darknessPos = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
				private Rect dropDownPosition = new Rect(115.4f, 462.5f, 102.8f, 23.2f);
				private Rect maleGenderButtonPos = new Rect(582.1f, 600.3f, 142.1f, 29.2f);
				private Rect femaleGenderButtonPos = new Rect(183.21f, 600.3f, 142.1f, 29.2f);
				/// <summary>
				/// Arrow buttons that custWindow draws as repeat buttons to turn the preview camera
				/// while they are held.
				/// </summary>
				private Rect rightArrowPos = new Rect(540.5f, 567.5f, 34.6f, 29.9f);
				private Rect leftArrowPos = new Rect(331.3f, 567.5f, 34.6f, 29.9f);
				private int cWidth = 15;
				private int cHeight = 15;
				/// <summary>
				/// Starts true, so the login screen comes first. ShowLogin activates or deactivates
				/// LoginWindow.
				/// </summary>
				private bool showLogin = true;
				Rect posRect = new Rect(282.3f, 203.1f, 242.9f, 30.9f);
				Rect viewRect = new Rect(0, 0, 180, 210);
				Rect equipPosRect = new Rect(282.3f, 256.7f, 242.9f, 73.1f);
				Rect equipViewRect = new Rect(0, 0, 222, 410);
				/// <summary>
				/// One shop page has six rows. UpdateShop writes row j of the active page from item
				/// 6 × (page − 1) + j, so all four arrays need six entries.
				/// </summary>
				public UILabel[] shopItemTitles = new UILabel[6];
				public UILabel[] shopItemDescriptions = new UILabel[6];
				public UITexture[] shopItemIcons = new UITexture[6];
				public UILabel[] purchaseButtons = new UILabel[6];



				//quest window
				Rect questWindowPosition = new Rect(161.0f, 119.2f, 537.4f, 353.5f);
				private int buttonWidth = 127;
				private int buttonHeight = 23;
				Rect acceptButtonPos = new Rect(269.30f, 305.67f, 101.87f, 44.75f);


				Rect exitButtonRect = new Rect(697.45f, 107.50f, 15.0f, 15.0f);

				//options menu
				public optionGUI primaryOption = new optionGUI();

				//Inventory page
				public UITexture[] equipmentSlots = new UITexture[10];
				public UIButton[] equipmentSlotButtons = new UIButton[10];

				//Stats
				public UILabel[] statList = new UILabel[16];
				public UILabel[] statValues = new UILabel[16];
				private bool _showHud = true;

				/// <summary>
				/// HUD data: cursor-follow image, status effect position and image, and setFraction
				/// for the bars.
				/// </summary>
				public statHUD primaryHUD = new statHUD();

				/// <summary>
				/// Eight hotkey slots. hudGUI shows spell i of the equipped weapon in slot i.
				/// </summary>
				public UITexture[] hotkeySlots = new UITexture[8];

				public TweenAlpha[] hotkeyHighlighted = new TweenAlpha[8];

				//temp
				[SerializeField]
				private bool showTradeWindow = false;

				//tradeing
				public UIButton[] TradeInventoryButtons = new UIButton[30];
				public UIButton[] inventoryButtons = new UIButton[30];
				public UIButton[] TradingItemsButtons = new UIButton[30];
				public UITexture[] myTradeTexture = new UITexture[15];
				public UITexture[] theirTradeTexture = new UITexture[15];
				public UITexture[] TradeInventoryTextures = new UITexture[30];
				public UITexture[] inventoryTextures = new UITexture[30];
				public UILabel[] myTradeAmount = new UILabel[15];
				public UILabel[] theirTradeAmount = new UILabel[15];
				public UILabel[] TradeInventoryAmounts = new UILabel[30];
				public UILabel[] inventoryAmount = new UILabel[30];

				[NonSerialized]
				public Vector2 tooltipOffset = new Vector2(0.39f, 0.15f);

				/// <summary>
				/// Gates chatGUI in OnGUI and keeps chatGameObject active only while true. The
				/// showHud setter also writes through this property, so the chat follows the HUD.
				/// </summary>
				public bool showChat
				{
								get
								{
												return _showChat;
								}

								set
								{
												_showChat = value;
												chatGameObject.SetActive(_showChat);
								}
				}

				/// <summary>
				/// Open or closes the warp gate screen: plays the warp-in or warp-out clip, shows
				/// or hides the gate UI, refreshes the keyword labels on open, and freezes movement
				/// and hides chat while open.
				/// </summary>
				public bool ShowWarp
				{
								get
								{
												return showWarp;
								}
								set
								{
												showWarp = value;
												if (!showWarp)
												{
																PrimaryWarp.GetComponent<AudioSource>().clip = PrimaryWarp.warpOut;
																PrimaryWarp.GetComponent<AudioSource>().Play();
																ChaosGateUI.SetActive(false);
												}
												else
												{

																PrimaryWarp.GetComponent<AudioSource>().clip = PrimaryWarp.warpIn;
																PrimaryWarp.GetComponent<AudioSource>().Play();
																ChaosGateUI.SetActive(true);
																UpdateKeywords();
												}
												LocomotionController.IsControllable = !showWarp;
												showChat = !showWarp;
												// The combat rule shared by the panel setters: on
												// close, combat is turned back on outside the root
												// town or for an admin. A non-admin closing the
												// panel in the root town leaves AllowCombat as it
												// was.
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!showWarp)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Opens or closes customization. Opening fetches the customization cameras and
				/// dequips everything from the main player, and the background panel, the preview
				/// camera, movement and the HUD follow the flag in both directions.
				/// </summary>
				public bool ShowCustomization
				{
								get
								{
												return showCustomization;
								}

								set
								{
												showCustomization = value;
												customizationWindow.gameObject.SetActive(showCustomization);
												if (showCustomization)
												{
																primaryCustomization.getCameras();
																GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.DequipAll();
												}
												primaryCustomization.customizationBackground.GetComponent<UIPanel>().enabled = showCustomization;
												primaryCustomization.custCamera.GetComponent<Camera>().enabled = showCustomization;
												LocomotionController.IsControllable = !showCustomization;
												// showHud also drives showChat, so opening
												// customization hides the HUD, the action bar and
												// the chat, and closing it brings all three back.
												showHud = !showCustomization;
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!showCustomization)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Activates LoginWindow to match the flag. The login branch of OnGUI only sends
				/// Enter to the login controller and closes the connecting window.
				/// </summary>
				public bool ShowLogin
				{
								get
								{
												return showLogin;
								}

								set
								{
												showLogin = value;
												if (!showLogin)
												{
																LoginWindow.SetActive(false);
												}
												else
												{
																LoginWindow.SetActive(true);
												}
								}
				}

				/// <summary>
				/// Activates the bag window and always repopulates it, on open and on close, so
				/// GOD.mainPlayer must already exist. Camera panning is restored only on close,
				/// because InventoryGui turns it off on every GUI event while the window is open.
				/// </summary>
				public bool ShowInventory
				{
								get
								{
												return showInventory;
								}

								set
								{
												showInventory = value;
												InventoryWindow.SetActive(showInventory);
												PopulateInventory();
												if (!showInventory)
												{
																RPGCamera.CanPanCamera = true;
												}
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!showInventory)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Runs UpdateShop before the window is activated, so the labels are filled when it
				/// first shows. The update also runs on close.
				/// </summary>
				public bool ShowShop
				{
								get
								{
												return showShop;
								}

								set
								{
												showShop = value;
												UpdateShop();
												shopWindow.SetActive(showShop);
												if (!showShop)
												{
																RPGCamera.CanPanCamera = true;
												}
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!showShop)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Sets only the flag and the combat rule. No quest window object is toggled here,
				/// and questGUI does nothing else while the flag is set.
				/// </summary>
				public bool showQuest
				{
								get
								{
												return _showQuest;
								}

								set
								{
												_showQuest = value;
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!_showQuest)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Closing the options menu saves PlayerPrefs, which writes out what the option
				/// toggles stored. Opening it calls primaryOption.setText to refresh the labels.
				/// </summary>
				public bool showOptionsMenu
				{
								get
								{
												return _showOptionsMenu;
								}

								set
								{
												_showOptionsMenu = value;
												optionSelectionWindow.SetActive(_showOptionsMenu);
												if (!_showOptionsMenu)
												{
																PlayerPrefs.Save();
												}
												else
												{
																primaryOption.setText();
												}

												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!_showOptionsMenu)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}
				/// <summary>
				/// Keeps the detail panel and the menu apart: opening the panel closes the menu,
				/// which saves PlayerPrefs, and closing the panel reopens the menu, which calls
				/// setText.
				/// </summary>
				public bool showOptions
				{
								get
								{
												return _showOptions;
								}

								set
								{
												_showOptions = value;
												primaryOption.OptionsHolder.SetActive(_showOptions);
												showOptionsMenu = !_showOptions;
												if (!_showOptions)
												{
																RPGCamera.CanPanCamera = true;
												}

												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!_showOptions)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Opening the stat window repopulates the inventory textures so that the equipment
				/// slot icons are current.
				/// </summary>
				public bool showStats
				{
								get
								{
												return _showStats;
								}

								set
								{
												_showStats = value;
												statWindow.SetActive(_showStats);
												if (_showStats)
												{
																PopulateInventory();
												}
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!_showStats)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// Turns the HUD, the action bar and the chat on or off together, then calls
				/// primaryOption.UpdateOptions.
				/// </summary>
				public bool showHud
				{
								get
								{
												return _showHud;
								}

								set
								{
												_showHud = value;
												showChat = _showHud;
												primaryHUDGameObject.SetActive(_showHud);
												actionBarGameObject.SetActive(_showHud);
												primaryOption.UpdateOptions();
								}
				}

				/// <summary>
				/// Finds the object tagged "systemGod" on every set and activates or hides its
				/// adminGod.eventWindow through NGUITools.
				/// </summary>
				public bool showEventWindow
				{
								get
								{
												return _showEventWindow;
								}

								set
								{
												_showEventWindow = value;
												adminGod a = GameObject.FindWithTag("systemGod").GetComponent<adminGod>();
												if (!_showEventWindow)
												{
																NGUITools.SetActive(a.eventWindow, false);
												}
												else
												{
																NGUITools.SetActive(a.eventWindow, true);
												}
								}
				}

				/// <summary>
				/// Stores the flag and applies the panning and combat rules. The trade window
				/// GameObject is switched by TradeWindowOn and TradeWindowOff.
				/// </summary>
				public bool ShowTradeWindow
				{
								get
								{
												return showTradeWindow;
								}

								set
								{
												showTradeWindow = value;
												if (!showTradeWindow)
												{
																RPGCamera.CanPanCamera = true;
												}
												if (!GOD.warpHolder.InRootTown() || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
												{
																if (!showTradeWindow)
																{
																				if (!(CombatController.AllowCombat))
																				{
																								CombatController.AllowCombat = true;
																				}
																}
												}
								}
				}

				/// <summary>
				/// The setter records the value and caches the KGFMapSystem.
				/// </summary>
				public bool minimapOn
				{
								get
								{
												return _minimapOn;
								}

								set
								{
												_minimapOn = value;
												// The tag lookup runs only while nothing is cached.
												// If no object has the "minimap" tag, kMinimap stays
												// null and the next set tries again.
												if (kMinimap == null)
												{
																if (GameObject.FindWithTag("minimap"))
																{
																				kMinimap = GameObject.FindWithTag("minimap").GetComponent<KGFMapSystem>();
																}
												}
								}
				}

				/// <summary>
				/// Activates the mail object to match the flag and redraws the subject list on
				/// every change.
				/// </summary>
				public bool ShowMail
				{
								get
								{
												return showMail;
								}

								set
								{
												showMail = value;
												if (showMail)
												{
																FlashMailData.FlashMailObject.SetActive(true);
												}
												else
												{
																FlashMailData.FlashMailObject.SetActive(false);
												}

												ResetMessages();
								}
				}

				/// <summary>
				/// Activates the minimap object and mirrors the flag into minimapOn. The object is
				/// found by tag on the first set and reused afterwards.
				/// </summary>
				public bool showMiniMap
				{
								get
								{
												return _showMiniMap;
								}
								set
								{
												_showMiniMap = value;
												if (minimap == null)
												{
																minimap = GameObject.FindWithTag("minimap");
												}
												minimap.SetActive(_showMiniMap);
												minimapOn = _showMiniMap;
								}
				}

				private void Awake()
				{
								// The chat fields are static, so they outlive this component, and
								// Awake resets them. Setting showChat through the property also
								// hides chatGameObject.
								inputField = string.Empty;
								isTyping = false;
								chatScrollPosition = new Vector2();
								activeTab = 1;
								invScrollPosition = new Vector2();
								showChat = false;
								DefaultKeywordFontSize = KeywordLabelsA[1].fontSize;
								healthStartingWidth = health1.width;
								// Focus is taken off the chat input whenever a warp starts. The
								// handler is subscribed on a static event and removed in OnDestroy.
								warpingGod.StartWarping += RemoveChatFocus;
				}

				private void OnDestroy()
				{
								warpingGod.StartWarping -= RemoveChatFocus;
				}

				/// <summary>
				/// Registers six key actions by name with GOD.InputHolder, each with KeyState.Up.
				/// "Toggle HUD" goes to primaryHUD.Update, and "HUD" goes to ToggleHud, which also
				/// hides name tags and the online count.
				/// </summary>
				private void Start()
				{
								GOD.InputHolder.Add("Inventory", ToggleInventoryWindow, KeyState.Up);
								GOD.InputHolder.Add("Customize", ToggleCustomize, KeyState.Up);
								GOD.InputHolder.Add("Stats", ToggleStats, KeyState.Up);
								GOD.InputHolder.Add("Options", ToggleOptionsMenu, KeyState.Up);
								GOD.InputHolder.Add("Toggle HUD", primaryHUD.Update, KeyState.Up);
								GOD.InputHolder.Add("HUD", ToggleHud, KeyState.Up);
				}

				/// <summary>
				/// Shared chat state. entries holds ChatEntry objects, activeTab 1 is the tab
				/// showing types 1, 4 and 5, and isTyping is rewritten from UI focus every frame.
				/// </summary>
				public static string inputField = string.Empty;
				public static bool isTyping = false;
				public static ArrayList entries = new ArrayList();
				public static int activeTab = 1;

				/// <summary>
				/// Skips its hotkeys while a UI input has focus, so typing ` or F7 in chat does
				/// nothing here. Both hotkeys act only for a moderator or an admin.
				/// </summary>
				private void Update()
				{
								if (!UICamera.inputHasFocus)
								{
												isTyping = false;
								}
								else
								{
												isTyping = true;
								}

								if (!isTyping)
								{
												if (GOD.mainPlayer != null)
												{
																// While a trade is running the GP field is parsed
																// every frame; text that is not an integer leaves
																// the last value.
																if (GOD.mainPlayer.GetComponent<TradeController>().On && int.TryParse(gpLabel.text, out int typedGp))
																{
																				_gpValue = typedGp;
																}
																if (Input.GetKeyUp("`"))
																{
																				// The backquote key, on release, flips the event
																				// window.
																				if (GOD.mainPlayer.GetComponent<PlayerController>().IsModerator || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
																				{
																								showEventWindow = !showEventWindow;
																				}
																}
																// F7 flips the stat editor that
																// adminGod.alterStatHolder holds.
																if (Input.GetKeyUp(KeyCode.F7))
																{
																				if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin ||
																					 GOD.mainPlayer.GetComponent<PlayerController>().IsModerator)
																				{
																								adminGod a = GameObject.FindWithTag("systemGod").GetComponent<adminGod>();
																								a.alterStatHolder.SetActive(!a.alterStatHolder.activeSelf);
																				}
																}
												}
								}
				}

				/// <summary>
				/// Unity calls OnGUI once for each GUI event, layout and repaint included, so every
				/// panel method below runs several times per frame. altWarp runs only in this path,
				/// when the warp screen is closed.
				/// </summary>
				void OnGUI()
				{
								if (RPGCamera.oculusActive)
								{
												base.OnGUI();
								}
								else
								{
												if (ShowLogin)
												{
																LoginGui();
												}

												if (showChat)
												{
																chatGUI();
												}

												if (ShowWarp)
												{
																warpingGUI();
												}
												else
												{
																altWarp();
												}

												if (ShowShop)
												{
																ShopGUI();
												}

												if (showQuest)
												{
																questGUI();
												}

												if (showStats)
												{
																statGUI();
												}
												if (showHud)
												{
																hudGUI();
												}

												if (showOptions)
												{
																opGUI();
												}

												if (ShowCustomization)
												{
																custGUI();
												}

												if (showOnlineUsers)
												{
																debugUI();
												}

												if (ShowMail)
												{
																mailUI();
												}

												if (ShowTradeWindow)
												{
																TradeUI();
												}

												if (showInventory)
												{
																InventoryGui();
												}
								}
				}

				/// <summary>
				/// Draws the same panels in the same order as OnGUI, except that altWarp is not
				/// called when the warp screen is closed.
				/// </summary>
				public override void OnVRGUI()
				{
								if (ShowLogin)
								{
												LoginGui();
								}

								if (showChat)
								{
												chatGUI();
								}

								if (ShowWarp)
								{
												warpingGUI();
								}

								if (ShowShop)
								{
												ShopGUI();
								}

								if (showQuest)
								{
												questGUI();
								}

								if (showStats)
								{
												statGUI();
								}
								if (showHud)
								{
												hudGUI();
								}

								if (showOptions)
								{
												opGUI();
								}

								if (ShowCustomization)
								{
												custGUI();
								}

								if (showOnlineUsers)
								{
												debugUI();
								}

								if (ShowMail)
								{
												mailUI();
								}

								if (ShowTradeWindow)
								{
												TradeUI();
								}
                                
                                if (showInventory)
                                {
                                    InventoryGui();
                                }
				}

				/// <summary>
				/// Each line goes through a setter, so side effects fire: closing warp plays the
				/// warp-out clip and closing the menu saves PlayerPrefs. minimapOn only stores the
				/// flag and does not hide the minimap object.
				/// </summary>
				public void turnAllOff()
				{
								ShowLogin = false;
								showChat = false;
								ShowWarp = false;
								ShowShop = false;
								showQuest = false;
								showStats = false;
								showHud = false;
								showOptionsMenu = false;
								// This setter writes showHud = !false after the showHud = false
								// line above, so the HUD, the action bar and the chat are active
								// again when turnAllOff returns.
								ShowCustomization = false;
								showOnlineUsers = false;
								minimapOn = false;
				}


				/// <summary>
				/// Rebuilds the whole chat label from every stored entry on each GUI event. Each
				/// tab prints only its own entry types: tab 3 shows type 2, tab 2 type 3, tab 0
				/// type 13, and every other tab shows types 4 and 5 and the whispers (type 1).
				/// </summary>
				void chatGUI()
				{
								// inputField gets the label text as it stands before the rebuild
								// below replaces it.
								inputField = chatLabel.text;
								string chatString = string.Empty;
								foreach (ChatEntry entry in entries)
								{
												bool toBePrinted = false;
												if (activeTab == 3)
												{
																if (entry.type == 2)
																{
																				toBePrinted = true;
																}
												}
												else if (activeTab == 2)
												{
																if (entry.type == 3)
																{
																				toBePrinted = true;
																}
												}
												else if (activeTab == 0)
												{
																if (entry.type == 13)
																{
																				toBePrinted = true;
																}
												}
												else
												{
																if (entry.type == 4 || entry.type == 5 || entry.type == 1)
																{
																				toBePrinted = true;
																}
												}

												// Entries flagged mine are drawn without indent.
												// Other entries are indented by seven spaces and get
												// a different sender color.
												if (entry.mine)
												{
																if (toBePrinted)
																{
																				chatString += "[i][u][ECCA62]" + entry.sender + ":[-][/u][/i] [E5CE99]" + entry.text + "[-]\n\n";
																}
												}
												else if (entry.mine == false)
												{
																if (toBePrinted)
																{
																				chatString += "       [i][u][00BFFF]" + entry.sender + ":[-][/u][/i] [E5CE99]" + entry.text + "[-]\n\n";
																}
												}
								}
								// Highlight pass. The sprite of the active tab is cleared and its
								// unread flag reset, and each other sprite is gray if its flag is
								// set and white if not. For example, with activeTab 2 and
								// newMessage[1] set, sprite 2 is clear, sprite 1 gray, and sprites
								// 0 and 3 white.
								if (activeTab == 1)
								{
												chatTabs[0].color = Color.clear;
												if (newMessage[0] == true)
												{
																newMessage[0] = false;
												}
												if (newMessage[1] == false)
												{
																chatTabs[1].color = Color.white;
												}
												else
												{
																chatTabs[1].color = Color.gray;
												}
												if (newMessage[2] == false)
												{
																chatTabs[2].color = Color.white;
												}
												else
												{
																chatTabs[2].color = Color.gray;
												}
												if (newMessage[3] == false)
												{
																chatTabs[3].color = Color.white;
												}
												else
												{
																chatTabs[3].color = Color.gray;
												}
								}
								// A tab value outside 0–3 matches none of these blocks, so the
								// sprites keep their last colors, while the filter above treats
								// such a tab like tab 1.
								if (activeTab == 3)
								{
												chatTabs[1].color = Color.clear;
												if (newMessage[1] == true)
												{
																newMessage[1] = false;
												}
												if (newMessage[0] == false)
												{
																chatTabs[0].color = Color.white;
												}
												else
												{
																chatTabs[0].color = Color.gray;
												}
												if (newMessage[2] == false)
												{
																chatTabs[2].color = Color.white;
												}
												else
												{
																chatTabs[2].color = Color.gray;
												}
												if (newMessage[3] == false)
												{
																chatTabs[3].color = Color.white;
												}
												else
												{
																chatTabs[3].color = Color.gray;
												}
								}
								else if (activeTab == 2)
								{
												chatTabs[2].color = Color.clear;
												if (newMessage[2] == true)
												{
																newMessage[2] = false;
												}
												if (newMessage[0] == false)
												{
																chatTabs[0].color = Color.white;
												}
												else
												{
																chatTabs[0].color = Color.gray;
												}
												if (newMessage[1] == false)
												{
																chatTabs[1].color = Color.white;
												}
												else
												{
																chatTabs[1].color = Color.gray;
												}
												if (newMessage[3] == false)
												{
																chatTabs[3].color = Color.white;
												}
												else
												{
																chatTabs[3].color = Color.gray;
												}
								}
								else if (activeTab == 0)
								{
												chatTabs[3].color = Color.clear;
												if (newMessage[3] == true)
												{
																newMessage[3] = false;
												}
												if (newMessage[0] == false)
												{
																chatTabs[0].color = Color.white;
												}
												else
												{
																chatTabs[0].color = Color.gray;
												}
												if (newMessage[1] == false)
												{
																chatTabs[1].color = Color.white;
												}
												else
												{
																chatTabs[1].color = Color.gray;
												}
												if (newMessage[2] == false)
												{
																chatTabs[2].color = Color.white;
												}
												else
												{
																chatTabs[2].color = Color.gray;
												}
								}
								chatLabel.text = chatString;
				}

				public void RemoveChatFocus()
				{
								chatInput.RemoveFocus();
				}

				/// <summary>
				/// Accepts any int. chatGUI and sendChat read the value on their next call.
				/// </summary>
				public void switchTab(int tabNum)
				{
								activeTab = tabNum;
				}

				/// <summary>
				/// Clears the input first, then prefixes the text by tab: 3 gives "/world ", 2
				/// "/party " and 0 "/guild ", so tab 2 with "hi" sends "/party hi" and tab 1 sends
				/// the text as typed. The text is posted locally with type 1 and sent over the
				/// network with type 0.
				/// </summary>
				public void sendChat(string myInput)
				{
								chatInput.value = string.Empty;

								if (activeTab == 3)
								{
												myInput = "/world " + myInput;
								}
								else if (activeTab == 2)
								{
												myInput = "/party " + myInput;
								}
								else if (activeTab == 0)
								{
												myInput = "/guild " + myInput;
								}
								GOD.systemHolder.ApplyGlobalChatText(GOD.mainPlayer.GetComponent<Player>().Name, myInput, 1, GOD.mainPlayer.transform.position, GOD.warpHolder.CurrentLocation);
								GOD.netController.SendMessage(GOD.mainPlayer.GetComponent<Player>().Name, myInput, 0, GOD.mainPlayer.transform.position, GOD.warpHolder.CurrentLocation);
				}

				/// <summary>
				/// Called for every GUI event while the gate screen is open. It keeps combat off
				/// outside the root town, and the ShowWarp setter restores it on close.
				/// </summary>
				public void warpingGUI()
				{
								if (!showWarp)
								{
												return;
								}
								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
				}

				/// <summary>
				/// Only element 0 of each column changes. 0, 1 and 2 enlarge column A, B or C by 2
				/// over the default and reset the other two, and any other value resets all three.
				/// With a default of 14 and current 1, B[0] becomes 16 and A[0] and C[0] 14.
				/// </summary>
				public void SetCurrentKeyword(int current)
				{
								switch (current)
								{
												case 0:
																KeywordLabelsA[0].fontSize = DefaultKeywordFontSize + 2;
																KeywordLabelsB[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsC[0].fontSize = DefaultKeywordFontSize;
																break;
												case 1:
																KeywordLabelsA[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsB[0].fontSize = DefaultKeywordFontSize + 2;
																KeywordLabelsC[0].fontSize = DefaultKeywordFontSize;
																break;
												case 2:
																KeywordLabelsA[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsB[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsC[0].fontSize = DefaultKeywordFontSize + 2;
																break;
												default:
																KeywordLabelsA[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsB[0].fontSize = DefaultKeywordFontSize;
																KeywordLabelsC[0].fontSize = DefaultKeywordFontSize;
																break;
								}
				}

				/// <summary>
				/// Label i of a column shows keyword (i + offset), with the offset taken from
				/// GOD.warpHolder.keywords.x, y or z. For example, with five x keywords, an x
				/// offset of 3 and three labels, the labels show keywords 3 and 4 and then a blank.
				/// </summary>
				public void UpdateKeywords()
				{
								for (int i = 0; i < KeywordLabelsA.Length; i++)
								{
												if (i + GOD.warpHolder.keywords.x < GOD.warpHolder.xKeywords.Length)
												{
																KeywordLabelsA[i].text = GOD.warpHolder.xKeywords[i + (int)GOD.warpHolder.keywords.x];
												}
												else
												{
																KeywordLabelsA[i].text = string.Empty;
												}
								}
								for (int i = 0; i < KeywordLabelsB.Length; i++)
								{
												if (i + GOD.warpHolder.keywords.y < GOD.warpHolder.yKeywords.Length)
												{
																KeywordLabelsB[i].text = GOD.warpHolder.yKeywords[i + (int)GOD.warpHolder.keywords.y];
												}
												else
												{
																KeywordLabelsB[i].text = string.Empty;
												}
								}
								for (int i = 0; i < KeywordLabelsC.Length; i++)
								{
												if (i + GOD.warpHolder.keywords.z < GOD.warpHolder.zKeywords.Length)
												{
																KeywordLabelsC[i].text = GOD.warpHolder.zKeywords[i + (int)GOD.warpHolder.keywords.z];
												}
												else
												{
																KeywordLabelsC[i].text = string.Empty;
												}
								}

								// The level and element labels change only when GetField returns a
								// field, otherwise they keep their previous text.
								warpingGod.WarpLocation wg = GOD.warpHolder.GetField();

								if (wg != null)
								{
												LevelLabel.text = "Level: " + wg.Level;
												ElementLabel.text = "Element: " + wg.Element;
								}
				}

				/// <summary>
				/// Fills the prompt with the member name and the three location keywords, each in
				/// quotes, using NGUI color and italic markup, and activates the window. The
				/// buttons' handlers are not changed here.
				/// </summary>
				public void OpenWarpRequest(string partyMember, string locationWarpX, string locationWarpY, string locationWarpZ)
				{
								warpRequestWindow.SetActive(true);
								warpRequestLabel.text = "[FF0000][i]" + "\"" + partyMember + "\"" + "[/i][-] has warped to " + "[i]" + "\"" + locationWarpX + "\"" +
								" " + "\"" + locationWarpY + "\"" + " " + "\"" + locationWarpZ + "\"" + "[/i]" + "." + "\n" + "\n" + "Would you like to warp?";
				}

				public void CloseWarpRequest()
				{
								warpRequestWindow.SetActive(false);
				}

				/// <summary>
				/// Draws an IMGUI hint when the player stands in the root town within
				/// warpingGod.ActivationDistance of a gate. The hint is pushed down by
				/// Screen.height − 175 and across by Screen.width − 130, which is 905 and 1790 on a
				/// 1920×1080 screen.
				/// </summary>
				private void altWarp()
				{
								if (!GOD.mainPlayer)
								{
												return;
								}

								if (PrimaryWarp.IsCurrentlyInRootTown && PrimaryWarp.DistanceToNearestGate() <= warpingGod.ActivationDistance)
								{
												GUILayout.Space(Screen.height - 175);
												GUILayout.BeginHorizontal();
												GUILayout.Space(Screen.width - 130);
												GUILayout.Label("[Click] to access the gate.");
												GUILayout.EndHorizontal();
								}

				}

				/// <summary>
				/// Scales all later IMGUI drawing from the 800×600 layout to the real screen, for
				/// example by 2 on both axes at 1600×1200, then draws custWindow inside windowRect
				/// using the customization window style.
				/// </summary>
				private void custGUI()
				{
								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
								tMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f * Screen.width / width, 1.0f * Screen.height / height, 1.0f));
								GUI.matrix = tMatrix;
								GUI.BeginGroup(windowRect, primaryCustomization.windowStyle);
								custWindow();
								GUI.EndGroup();
				}

				/// <summary>
				/// Shows or hides one optional customization part, picked by the button's index in
				/// CustomizationButtons, and only for options marked CanDisable. After either
				/// change the alpha masks are reapplied.
				/// </summary>
				public void ToggleAlpha(GameObject alphaChoice)
				{
								if (!showCustomization)
								{
												return;
								}
								bool malegender = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender == GENDER.MALE;
								CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
								int jButtonIndex;
								for (jButtonIndex = 0; jButtonIndex < CustomizationButtons.Length; jButtonIndex++)
								{
												if (CustomizationButtons[jButtonIndex] == alphaChoice)
												{	//we found our button
																break;
												}
								}

								if (custController.myCustomizationOptions[jButtonIndex].CanDisable)
								{
												// SelectedCustomization −1 means hidden. Re-enabling
												// resets every object's texture to option 0, hides
												// them all, then shows object 0 and selects it.
												if (custController.myCustomizationOptions[jButtonIndex].SelectedCustomization == -1)
												{
																for (int i = 0; i < custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length; i++)
																{
																				Renderer[] thisRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].CustomizationObject.GetComponentsInChildren<Renderer>();
																				for (int j = 0; j < thisRender.Length; j++)
																				{
																								thisRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].TextureOptions[0];
																								thisRender[j].enabled = false;
																				}
																}
																Renderer[] myRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[0].CustomizationObject.GetComponentsInChildren<Renderer>();
																foreach (Renderer r in myRender)
																{
																				r.enabled = true;
																}
																custController.myCustomizationOptions[jButtonIndex].SelectedCustomization = 0;
												}
												else
												{
																// Hiding affects only the selected object: its
																// texture goes back to option 0, its renderers are
																// disabled, and the option is marked −1 with texture
																// 0.
																int thisCustomizationSelection = custController.myCustomizationOptions[jButtonIndex].SelectedCustomization;
																int thisTextureSelection = custController.myCustomizationOptions[jButtonIndex].SelectedTexture;
																Renderer[] thisRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[thisCustomizationSelection].CustomizationObject.GetComponentsInChildren<Renderer>();
																for (int j = 0; j < thisRender.Length; j++)
																{
																								thisRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[thisCustomizationSelection].TextureOptions[0];
																								thisRender[j].enabled = false;
																}
																custController.myCustomizationOptions[jButtonIndex].SelectedCustomization = -1;
																custController.myCustomizationOptions[jButtonIndex].SelectedTexture = 0;
												}
												GOD.mainPlayer.GetComponent<CustomizationController>().ApplyAlphaMasks();
								}
				}

				/// <summary>
				/// Steps the option, picked by the button's index in CustomizationNextButtons, to
				/// its next object without wrapping. It acts only when the option displays options,
				/// has more than one object and is not hidden, and when the selected object is worn
				/// and is not admin-only, unless the player is an admin.
				/// </summary>
				public void Next(GameObject alphaChoice)
				{
								if (!showCustomization)
								{
												return;
								}
								bool malegender = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender == GENDER.MALE;
								CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
								int jButtonIndex;
								for (jButtonIndex = 0; jButtonIndex < CustomizationNextButtons.Length; jButtonIndex++)
								{
												if (CustomizationNextButtons[jButtonIndex] == alphaChoice)
												{	//we found our button
																break;
												}
								}

								if (custController.myCustomizationOptions[jButtonIndex].DisplayOptions)
								{
												if (custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length > 1)
												{
																if (custController.myCustomizationOptions[jButtonIndex].SelectedCustomization != -1)
																{
																				custObject = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[custController.myCustomizationOptions[jButtonIndex].SelectedCustomization];
																				if (!custObject.AdminOnly || (custObject.AdminOnly && GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin))
																				{
																								bool isWearing = true;
																								Renderer[] currentRender = custObject.CustomizationObject.GetComponentsInChildren<Renderer>();
																								// An object counts as worn only while all of its
																								// renderers are enabled, so a hidden part cannot be
																								// stepped.
																								foreach (Renderer r in currentRender)
																								{
																												if (!r.enabled)
																												{
																																isWearing = false;
																												}
																								}
																								if (isWearing)
																								{
																												custController.myCustomizationOptions[jButtonIndex].SelectedCustomization += 1;
																												// Past the last object the increment is undone. With
																												// three objects and index 2, the index goes to 3,
																												// fails the check and returns to 2, and nothing is
																												// redrawn.
																												if (custController.myCustomizationOptions[jButtonIndex].SelectedCustomization < custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length)
																												{
																																int index = custController.myCustomizationOptions[jButtonIndex].SelectedCustomization;
																																// Resets and hides every object of the option, then
																																// shows the new one with texture 0 and resets
																																// SelectedTexture to match.
																																for (int i = 0; i < custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length; i++)
																																{
																																				Renderer[] thisRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].CustomizationObject.GetComponentsInChildren<Renderer>();
																																				for (int j = 0; j < thisRender.Length; j++)
																																				{
																																								thisRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].TextureOptions[0];
																																								thisRender[j].enabled = false;
																																				}
																																}
																																Renderer[] myRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].CustomizationObject.GetComponentsInChildren<Renderer>();
																																for (int j = 0; j < myRender.Length; j++)
																																{
																																				myRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].TextureOptions[0];
																																				myRender[j].enabled = true;
																																}
																																custController.myCustomizationOptions[jButtonIndex].SelectedTexture = 0;
																																// An object with ForceBodyChange ≥ 0 also recolors
																																// the "Body" option: that option's SelectedTexture
																																// becomes ForceBodyChange, and its object 0's
																																// renderers take that texture. OnlyAffectSecondary
																																// writes only materials[1], and IsTwoTextures writes
																																// materials[1] as well as the main texture.
																																if (custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].ForceBodyChange > -1)
																																{
																																				for (int i = 0; i < custController.myCustomizationOptions.Length; i++)
																																				{
																																								if (custController.myCustomizationOptions[i].GetName() == "Body")
																																								{
																																												Renderer[] thisRender = custController.myCustomizationOptions[i].CustomizationObjects[0].CustomizationObject.GetComponentsInChildren<Renderer>();
																																												int bodyColorOption = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].ForceBodyChange;
																																												custController.myCustomizationOptions[i].SelectedTexture = bodyColorOption;
																																												for (int j = 0; j < thisRender.Length; j++)
																																												{
																																																if (!custController.myCustomizationOptions[i].OnlyAffectSecondary)
																																																{
																																																				thisRender[j].material.mainTexture = custController.myCustomizationOptions[i].CustomizationObjects[0].TextureOptions[bodyColorOption];
																																																				if (custController.myCustomizationOptions[i].IsTwoTextures)
																																																				{
																																																								thisRender[j].materials[1].mainTexture = custController.myCustomizationOptions[i].CustomizationObjects[0].TextureOptions[bodyColorOption];
																																																				}
																																																}
																																																else
																																																{
																																																				thisRender[j].materials[1].mainTexture = custController.myCustomizationOptions[i].CustomizationObjects[0].TextureOptions[bodyColorOption];
																																																}
																																												}
																																								}
																																				}
																																}
																												}
																												else
																												{
																																custController.myCustomizationOptions[jButtonIndex].SelectedCustomization -= 1;
																												}
																								}
																				}
																}
																// Runs whenever the option has more than one object,
																// even if the selection did not move.
																GOD.mainPlayer.GetComponent<CustomizationController>().ApplyAlphaMasks();
												}
								}
				}
				/// <summary>
				/// Same as Next, using CustomizationPreviousButtons and moving backwards with a
				/// floor at 0.
				/// </summary>
				public void Previous(GameObject alphaChoice)
				{
								if (!showCustomization)
								{
												return;
								}
								bool malegender = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender == GENDER.MALE;
								CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
								int jButtonIndex;
								for (jButtonIndex = 0; jButtonIndex < CustomizationPreviousButtons.Length; jButtonIndex++)
								{
												if (CustomizationPreviousButtons[jButtonIndex] == alphaChoice)
												{	//we found our button
																break;
												}
								}

								if (custController.myCustomizationOptions[jButtonIndex].DisplayOptions)
								{
												if (custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length > 1)
												{
																if (custController.myCustomizationOptions[jButtonIndex].SelectedCustomization != -1)
																{
																				custObject = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[custController.myCustomizationOptions[jButtonIndex].SelectedCustomization];
																				if (!custObject.AdminOnly || (custObject.AdminOnly && GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin))
																				{
																								bool isWearing = true;
																								Renderer[] currentRender = custObject.CustomizationObject.GetComponentsInChildren<Renderer>();
																								foreach (Renderer r in currentRender)
																								{
																												if (!r.enabled)
																												{
																																isWearing = false;
																												}
																								}
																								if (isWearing)
																								{
																												custController.myCustomizationOptions[jButtonIndex].SelectedCustomization -= 1;
																												// Below the first object the index is set back to 0.
																												// From index 0 the step gives −1, which becomes 0
																												// again without any redraw.
																												if (custController.myCustomizationOptions[jButtonIndex].SelectedCustomization >= 0)
																												{
																																int index = custController.myCustomizationOptions[jButtonIndex].SelectedCustomization;
																																for (int i = 0; i < custController.myCustomizationOptions[jButtonIndex].CustomizationObjects.Length; i++)
																																{
																																				Renderer[] thisRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].CustomizationObject.GetComponentsInChildren<Renderer>();
																																				for (int j = 0; j < thisRender.Length; j++)
																																				{
																																								thisRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[i].TextureOptions[0];
																																								thisRender[j].enabled = false;
																																				}
																																}
																																Renderer[] myRender = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].CustomizationObject.GetComponentsInChildren<Renderer>();
																																for (int j = 0; j < myRender.Length; j++)
																																{
																																				myRender[j].material.mainTexture = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].TextureOptions[0];
																																				myRender[j].enabled = true;
																																}
																																custController.myCustomizationOptions[jButtonIndex].SelectedTexture = 0;
																																// The Body recolor here writes the main texture, and
																																// also materials[1] when IsTwoTextures is set.
																																if (custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].ForceBodyChange > -1)
																																{
																																				for (int i = 0; i < custController.myCustomizationOptions.Length; i++)
																																				{
																																								if (custController.myCustomizationOptions[i].GetName() == "Body")
																																								{
																																												Renderer[] thisRender = custController.myCustomizationOptions[i].CustomizationObjects[0].CustomizationObject.GetComponentsInChildren<Renderer>();
																																												int bodyColorOption = custController.myCustomizationOptions[jButtonIndex].CustomizationObjects[index].ForceBodyChange;
																																												custController.myCustomizationOptions[i].SelectedTexture = bodyColorOption;
																																												for (int j = 0; j < thisRender.Length; j++)
																																												{
																																																thisRender[j].material.mainTexture = custController.myCustomizationOptions[i].CustomizationObjects[0].TextureOptions[bodyColorOption];
																																																if (custController.myCustomizationOptions[i].IsTwoTextures)
																																																{
																																																				thisRender[j].materials[1].mainTexture = custController.myCustomizationOptions[i].CustomizationObjects[0].TextureOptions[bodyColorOption];
																																																}
																																												}
																																								}
																																				}
																																}
																												}
																												else
																												{
																																custController.myCustomizationOptions[jButtonIndex].SelectedCustomization = 0;
																												}
																								}
																				}
																}
																GOD.mainPlayer.GetComponent<CustomizationController>().ApplyAlphaMasks();
												}
								}
				}


				/// <summary>
				/// Steps the texture of the selected object of the option, picked by the button's
				/// index in CustomizationColorNextButtons. It needs a shown object with more than
				/// one texture, and that object must be worn.
				/// </summary>
				public void NextColor(GameObject alphaChoice)
				{
								if (!showCustomization)
								{
												return;
								}
								bool malegender = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender == GENDER.MALE;
								CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
								int jColorIndex;
								for (jColorIndex = 0; jColorIndex < CustomizationColorNextButtons.Length; jColorIndex++)
								{
												if (CustomizationColorNextButtons[jColorIndex] == alphaChoice)
												{	//we found our button
																break;
												}
								}

								int objectIndex = custController.myCustomizationOptions[jColorIndex].SelectedCustomization;
								if (custController.myCustomizationOptions[jColorIndex].DisplayOptions)
								{
												if (objectIndex != -1)
												{
																if (custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions.Length > 1)
																{

																				bool isWearing = true;
																				custObject = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[custController.myCustomizationOptions[jColorIndex].SelectedCustomization];
																				Renderer[] currentRender = custObject.CustomizationObject.GetComponentsInChildren<Renderer>();
																				foreach (Renderer r in currentRender)
																				{
																								if (!r.enabled)
																								{
																												isWearing = false;
																								}
																				}
																				if (isWearing)
																				{
																								custController.myCustomizationOptions[jColorIndex].SelectedTexture += 1;
																								// No wrap: with four textures and index 3, the index
																								// goes to 4, fails the check and returns to 3.
																								// OnlyAffectSecondary sends the texture to
																								// materials[1] instead of the main texture.
																								if (custController.myCustomizationOptions[jColorIndex].SelectedTexture < custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions.Length)
																								{
																												int colorIndex = custController.myCustomizationOptions[jColorIndex].SelectedTexture;
																												Renderer[] thisRender = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].CustomizationObject.GetComponentsInChildren<Renderer>();
																												for (int i = 0; i < thisRender.Length; i++)
																												{
																																if (!custController.myCustomizationOptions[jColorIndex].OnlyAffectSecondary)
																																{
																																				thisRender[i].material.mainTexture = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions[colorIndex];
																																}
																																else
																																{
																																				thisRender[i].materials[1].mainTexture = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions[colorIndex];
																																}
																												}
																								}
																								else
																								{
																												custController.myCustomizationOptions[jColorIndex].SelectedTexture -= 1;
																								}
																				}
																}
												}
								}
				}

				/// <summary>
				/// Backward version of NextColor using CustomizationColorPreviousButtons. A step
				/// below 0 sets SelectedTexture back to 0 without redrawing.
				/// </summary>
				public void PreviousColor(GameObject alphaChoice)
				{
								if (!showCustomization)
								{
												return;
								}
								bool malegender = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender == GENDER.MALE;
								CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
								int jColorIndex;
								for (jColorIndex = 0; jColorIndex < CustomizationColorPreviousButtons.Length; jColorIndex++)
								{
												if (CustomizationColorPreviousButtons[jColorIndex] == alphaChoice)
												{	//we found our button
																break;
												}
								}

								int objectIndex = custController.myCustomizationOptions[jColorIndex].SelectedCustomization;
								if (custController.myCustomizationOptions[jColorIndex].DisplayOptions)
								{
												if (objectIndex != -1)
												{
																if (custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions.Length > 1)
																{
																				bool isWearing = true;
																				custObject = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[custController.myCustomizationOptions[jColorIndex].SelectedCustomization];
																				Renderer[] currentRender = custObject.CustomizationObject.GetComponentsInChildren<Renderer>();
																				foreach (Renderer r in currentRender)
																				{
																								if (!r.enabled)
																								{
																												isWearing = false;
																								}
																				}
																				if (isWearing)
																				{
																								custController.myCustomizationOptions[jColorIndex].SelectedTexture -= 1;
																								if (custController.myCustomizationOptions[jColorIndex].SelectedTexture >= 0)
																								{
																												int colorIndex = custController.myCustomizationOptions[jColorIndex].SelectedTexture;
																												Renderer[] thisRender = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].CustomizationObject.GetComponentsInChildren<Renderer>();
																												for (int i = 0; i < thisRender.Length; i++)
																												{
																																if (!custController.myCustomizationOptions[jColorIndex].OnlyAffectSecondary)
																																{
																																				thisRender[i].material.mainTexture = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions[colorIndex];
																																}
																																else
																																{
																																				thisRender[i].materials[1].mainTexture = custController.myCustomizationOptions[jColorIndex].CustomizationObjects[objectIndex].TextureOptions[colorIndex];
																																}
																												}
																								}
																								else
																								{
																												custController.myCustomizationOptions[jColorIndex].SelectedTexture = 0;
																								}
																				}
																}
												}
								}
				}

				/// <summary>
				/// Needs an object tagged "spawner". ReloadPlayer(0, …) is called at the current
				/// position and rotation, and afterwards the code reads GOD.mainPlayer again to
				/// find, enable and store the first child transform tagged "creationCamera", then
				/// resets and restores the customization data.
				/// </summary>
				public void SwitchMale()
				{
								if (!showCustomization)
								{
												return;
								}
								GameObject g = GameObject.FindWithTag("spawner");

								if (g != null)
								{
												g.GetComponent<Spawner>().ReloadPlayer(0, GOD.mainPlayer.transform.position, GOD.mainPlayer.transform.rotation);
												Transform[] activeCams = GOD.mainPlayer.GetComponentsInChildren<Transform>();
												for (int i = 0; i < activeCams.Length; i++)
												{
																if (activeCams[i].tag == "creationCamera")
																{
																				activeCams[i].GetComponent<Camera>().enabled = true;
																				primaryCustomization.custCamera = activeCams[i];
																				break;
																}
												}
												GOD.mainPlayer.GetComponent<CustomizationController>().ResetCustomizationDataValues();
												GOD.mainPlayer.GetComponent<CustomizationController>().RestoreCustomization();
								}
				}
				/// <summary>
				/// Same as SwitchMale, but passes 1 to ReloadPlayer.
				/// </summary>
				public void SwitchFemale()
				{
								if (!showCustomization)
								{
												return;
								}
								GameObject g = GameObject.FindWithTag("spawner");

								if (g != null)
								{
												g.GetComponent<Spawner>().ReloadPlayer(1, GOD.mainPlayer.transform.position, GOD.mainPlayer.transform.rotation);
												Transform[] activeCams = GOD.mainPlayer.GetComponentsInChildren<Transform>();
												for (int i = 0; i < activeCams.Length; i++)
												{
																if (activeCams[i].tag == "creationCamera")
																{
																				activeCams[i].GetComponent<Camera>().enabled = true;
																				primaryCustomization.custCamera = activeCams[i];
																				break;
																}
												}

												GOD.mainPlayer.GetComponent<CustomizationController>().ResetCustomizationDataValues();
												GOD.mainPlayer.GetComponent<CustomizationController>().RestoreCustomization();
								}
				}

				/// <summary>
				/// Saves through GOD.saveCustomizations before closing. Closing through the setter
				/// brings back the HUD and movement and applies the combat rule.
				/// </summary>
				public void SubmitCustomization()
				{
								if (!showCustomization)
								{
												return;
								}
								GOD.saveCustomizations();
								LocomotionController.IsControllable = true;
								ShowCustomization = false;
				}

				/// <summary>
				/// Finds the popup's selected entry and sets Job to (JOB)(index + 1), so the third
				/// entry gives (JOB)3. If the value is not in the list, index ends at items.Count,
				/// and the Job becomes (JOB)(Count + 1). All gear is then dequipped.
				/// </summary>
				public void ChangeClass(GameObject gObject)
				{
								if (GOD.mainPlayer == null || !showCustomization)
								{
												return;
								}
								UIPopupList pList = gObject.GetComponent<UIPopupList>();
								int index;
								for (index = 0; index < pList.items.Count; index++)
								{
												if (pList.items[index] == pList.value)
												{
																break;
												}
								}
								GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Job = (JOB)(index + 1);
								GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Job = (JOB)(index + 1);
								GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.DequipAll();
				}

				private void custWindow()
				{
								if (GOD.mainPlayer != null)
								{

												bool malegender = GOD.mainPlayer.GetComponent<Player>().Gender == GENDER.MALE;

												// Holding the left mouse inside the widened drag
												// area turns the preview camera around the player at
												// 45 degrees per second, to the left of center
												// negatively and to the right positively. The step
												// uses Time.deltaTime and runs once per GUI event,
												// so a frame with several events turns it more than
												// once.
												if (Event.current.mousePosition.x < theCharPos.xMax + 90)
												{
																if (Event.current.mousePosition.x > theCharPos.xMin + 60)
																{
																				if (Event.current.mousePosition.y < theCharPos.yMax)
																				{
																								if (Event.current.mousePosition.y > theCharPos.yMin)
																								{
																												if (Input.GetKey(KeyCode.Mouse0))
																												{
																																if (Event.current.mousePosition.x < theCharPos.center.x)
																																{
																																				primaryCustomization.custCamera.RotateAround(GOD.mainPlayer.transform.position, Vector3.up, -45 * Time.deltaTime);
																																}
																																else
																																{
																																				primaryCustomization.custCamera.RotateAround(GOD.mainPlayer.transform.position, Vector3.up, 45 * Time.deltaTime);
																																}

																												}
																								}
																				}
																}
												}

												bool maleGender = GOD.mainPlayer.GetComponent<Player>().Gender == GENDER.MALE;
												CustomizationController custController = GOD.mainPlayer.GetComponent<CustomizationController>();
												// RepeatButton returns true on each event while it
												// is held, so the arrows turn the camera at 30
												// degrees per second, applied per event.
												if (GUI.RepeatButton(rightArrowPos, "->", primaryCustomization.buttonStyle))
												{
																primaryCustomization.custCamera.RotateAround(GOD.mainPlayer.transform.position, Vector3.up, 30 * Time.deltaTime);
												}
												if (GUI.RepeatButton(leftArrowPos, "<-", primaryCustomization.buttonStyle))
												{
																primaryCustomization.custCamera.RotateAround(GOD.mainPlayer.transform.position, Vector3.up, -30 * Time.deltaTime);
												}
								}
				}

				/// <summary>
				/// Ignored while the login window is active. The same guard sits on the stats,
				/// options and inventory toggles.
				/// </summary>
				public void ToggleCustomize()
				{
								if (LoginWindow.activeSelf)
								{
												return;
								}
								ShowCustomization = !ShowCustomization;
				}

				//login gui
				public void LoginGui()
				{
								if (Event.current.type == EventType.KeyDown && Event.current.character == '\n')
								{
												if (!primaryLogin.Connecting)
												{
																primaryLogin.Login();
												}
								}
								if (LoginConnectingWindow.active && GOD.mainPlayer != null)
								{
												DeactivateConnectingWindow();
								}
				}

				/// <summary>
				/// The username comes from the label and the password from the input's value.
				/// </summary>
				public string GetUsername()
				{
								return LoginUsernameLabel.text;
				}

				public string GetPassword()
				{
								return LoginPasswordInput.value;
				}

				public void ActivateAlphaWindow()
				{
								LoginAlphaKeyWindow.SetActive(true);
				}

				public void DeactivateAlphaWindow()
				{
								LoginAlphaKeyWindow.SetActive(false);
				}

				/// <summary>
				/// Sets primaryLogin.Connecting together with the window, and LoginGui checks that
				/// flag before starting another login. DeactivateConnectingWindow clears both.
				/// </summary>
				public void ActivateConnectingWindow()
				{
								LoginConnectingWindow.SetActive(true);
								primaryLogin.Connecting = true;
				}

				public void DeactivateConnectingWindow()
				{
								LoginConnectingWindow.SetActive(false);
								primaryLogin.Connecting = false;
				}

				public void ActivateNotificationWindow(string notificationText)
				{
								LoginNotificationLabel.text = notificationText;
								LoginNotificationWindow.SetActive(true);
				}

				public void DeactivateNotificationWindow()
				{
								LoginNotificationWindow.SetActive(false);
				}

				public void DeactivateLogin()
				{
								ShowLogin = false;
				}

				public void ActivateLogin()
				{
								ShowLogin = true;
				}

				public void DisableLoginLabels()
				{
								LoginMain.SetActive(false);
				}

				public void EnableLoginLabels()
				{
								LoginMain.SetActive(true);
				}

				//shop
				public void ShopGUI()
				{
								RPGCamera.CanPanCamera = false;

								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
				}

				/// <summary>
				/// Fills the six rows for data.ActivePage from either the sell shop or
				/// allNPCShops[ActiveShop], then stores the page count, which is the item count
				/// divided by six and rounded up, so 14 items give 3 pages.
				/// </summary>
				public void UpdateShop()
				{
								//set display stuff
								shopData data = GOD.ShopHolder;
								NPCShop theShop = shopData.IsSelling ? data.GetSellShop() : data.allNPCShops[data.ActiveShop];
								int totalPages = Mathf.CeilToInt(theShop.ShopItems.Length / 6.0f);
								if (data.TotalPages != totalPages)
								{
												data.TotalPages = totalPages;
								}

								//SetText
								if (shopData.IsSelling)
								{
												sellText.text = "BUY";
								}
								else
								{
												sellText.text = "SELL";
								}

								// Only the page equal to ActivePage is written. On page 3, row 1
								// reads item 13 and row 2 would read item 14, which does not
								// exist, so that row is blanked. An ActivePage outside
								// 1..TotalPages, or an empty shop, leaves every row unchanged.
								for (int i = 0; i < totalPages; i++)
								{
												for (int j = 0; j < shopItemTitles.Length; j++)
												{
																if (data.ActivePage == (i + 1))
																{

																				if ((6 * i + j) < theShop.ShopItems.Length && theShop.ShopItems[6 * i + j].Name != string.Empty)
																				{
																								shopItemTitles[j].text = theShop.ShopItems[6 * i + j].Name + " - x" + theShop.ShopItems[6 * i + j].GetAmount();
																				}
																				else
																				{
																								shopItemTitles[j].text = string.Empty;
																				}
																}
												}
												for (int j = 0; j < shopItemDescriptions.Length; j++)
												{
																if (data.ActivePage == (i + 1))
																{
																				// Description and icon come from ITEMLIST by item
																				// name. The button shows the price in GP, or
																				// customCurrencyPrice with the shop's currency name
																				// when UsingCustomCurrency is set.
																				if ((6 * i + j) < theShop.ShopItems.Length && theShop.ShopItems[6 * i + j].Name != string.Empty)
																				{
																								string temp = theShop.ShopItems[6 * i + j].Name;
																								RPGBox.Items.Item temp2 = new RPGBox.Items.Item();
																								ShopItem shopitemTemp = theShop.ShopItems[6 * i + j];
																								temp2 = ITEMLIST.GetItem(temp);
																								shopItemDescriptions[j].text = temp2.description;
																								shopItemIcons[j].mainTexture = GOD.systemHolder.GetIcon(temp2);
																								if (!theShop.UsingCustomCurrency)
																								{
																												purchaseButtons[j].text = (shopData.IsSelling ? "Sell - " : "BUY - ") + shopitemTemp.Price + " GP";

																								}
																								else
																								{
																												purchaseButtons[j].text = (shopData.IsSelling ? "Sell - " : "BUY - ") + shopitemTemp.customCurrencyPrice + " " + theShop.CustomCurrencyName;
																								}
																				}
																				else
																				{
																								shopItemDescriptions[j].text = string.Empty;
																								purchaseButtons[j].text = string.Empty;
																								shopItemIcons[j].mainTexture = null;
																				}
																}
												}
								}
				}

				public void CloseShop()
				{
								ShowShop = false;
				}

				//quest
				public void questGUI()
				{
								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
				}

				//option gui
				public void opGUI()
				{
								RPGCamera.CanPanCamera = false;
								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}


								primaryOption.UpdateOptions();
								primaryOption.LateUpdateOptions();
				}
				/// <summary>
				/// Disconnects from the server before Application.Quit.
				/// </summary>
				public void ExitGame()
				{
								GOD.netController.Disconnect();
								Application.Quit();
				}
				/// <summary>
				/// Flips cGUI, then sets both option flags to the opposite of cGUI.showingInputGUI.
				/// Setting showOptions first moves the menu the opposite way through its setter,
				/// and the second line then overrides it, so both end up on or both end up off.
				/// </summary>
				public void ToggleEditKeys()
				{
								cGUI.ToggleGUI();
								if (cGUI.showingInputGUI)
								{
												showOptions = false;
												showOptionsMenu = false;
								}
								else
								{
												showOptions = true;
												showOptionsMenu = true;
								}
				}

				public void ToggleOptionsMenu()
				{
								if (LoginWindow.activeSelf)
								{
												return;
								}
								showOptionsMenu = !showOptionsMenu;
				}

				public void ToggleOptions()
				{
								showOptions = !showOptions;
				}
				public void resumeGame()
				{
								showOptionsMenu = false;
				}
				/// <summary>
				/// Switches the global AudioListener volume between 0 and 1 and saves the state as
				/// "audioState". As in every toggle below, the label gets a leading "&lt;&lt; "
				/// while the setting is on.
				/// </summary>
				public void soundToggle()
				{
								if (primaryOption.audioState)
								{
												AudioListener.volume = 0.0f;
												primaryOption.audioState = false;
								}
								else if (primaryOption.audioState == false)
								{
												AudioListener.volume = 1.0f;
												primaryOption.audioState = true;
								}
								PlayerPrefsX.SetBool("audioState", primaryOption.audioState);
								primaryOption.SoundLabel.text = (primaryOption.audioState ? "<< " : string.Empty) + "Sound Toggle";
				}
				/// <summary>
				/// Only flips and stores the flag and updates the label. Nothing here changes the
				/// actual VSync setting.
				/// </summary>
				public void vSyncToggle()
				{
								primaryOption._vsyncOn = !primaryOption._vsyncOn;
								PlayerPrefsX.SetBool("vSyncOn", primaryOption._vsyncOn);
								primaryOption.VSyncLabel.text = (primaryOption._vsyncOn ? "<< " : string.Empty) + "VSync Toggle";
				}
				/// <summary>
				/// Flips yInverted on the main camera's ManualMouseOrbit and saves it as "YInvert".
				/// </summary>
				public void yInvertToggle()
				{
								primaryOption.mCamera.GetComponent<ManualMouseOrbit>().yInverted = !primaryOption.mCamera.GetComponent<ManualMouseOrbit>().yInverted;
								PlayerPrefsX.SetBool("YInvert", primaryOption.mCamera.GetComponent<ManualMouseOrbit>().yInverted);
								primaryOption.MouseInvertLabel.text = (primaryOption.mCamera.GetComponent<ManualMouseOrbit>().yInverted ? "<< " : string.Empty) + "Y Mouse Invert";
				}

				/// <summary>
				/// Flips depth of field on mCamera only and forces it off on oCamera and oCameraR.
				/// The stored "DOF" value follows mCamera.
				/// </summary>
				public void dofToggleS()
				{
								primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled = !primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled;
								primaryOption.oCamera.GetComponent<DepthOfFieldScatter>().enabled = false;
								primaryOption.oCameraR.GetComponent<DepthOfFieldScatter>().enabled = false;
								PlayerPrefsX.SetBool("DOF", primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled);
								primaryOption.DOFLabel.text = (primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled ? "<< " : string.Empty) + "Depth of Field Toggle";
				}

				/// <summary>
				/// Sets mCamera's depth of field to the given value and forces it off on the other
				/// two cameras, as dofToggleS does.
				/// </summary>
				public void dofToggle(bool toggleValue)
				{
								primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<DepthOfFieldScatter>().enabled = false;
								primaryOption.oCameraR.GetComponent<DepthOfFieldScatter>().enabled = false;
								PlayerPrefsX.SetBool("DOF", primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled);
								primaryOption.DOFLabel.text = (primaryOption.mCamera.GetComponent<DepthOfFieldScatter>().enabled ? "<< " : string.Empty) + "Depth of Field Toggle";
				}

				/// <summary>
				/// Flips each camera's ContrastEnhance independently, so cameras that differ before
				/// the call still differ after it. The saved value follows mCamera.
				/// </summary>
				public void contrastEnhanceToggleS()
				{
								primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled = !primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled;
								primaryOption.oCamera.GetComponent<ContrastEnhance>().enabled = !primaryOption.oCamera.GetComponent<ContrastEnhance>().enabled;
								primaryOption.oCameraR.GetComponent<ContrastEnhance>().enabled = !primaryOption.oCameraR.GetComponent<ContrastEnhance>().enabled;
								PlayerPrefsX.SetBool("ContrastEnhance", primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled);
								primaryOption.ContrastEnhanceLabel.text = (primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled ? "<< " : string.Empty) + "Contrast Enhance Toggle";
				}

				/// <summary>
				/// Sets ContrastEnhance to the same value on all three cameras.
				/// </summary>
				public void contrastEnhanceToggle(bool toggleValue)
				{
								primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<ContrastEnhance>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<ContrastEnhance>().enabled = toggleValue;
								PlayerPrefsX.SetBool("ContrastEnhance", primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled);
								primaryOption.ContrastEnhanceLabel.text = (primaryOption.mCamera.GetComponent<ContrastEnhance>().enabled ? "<< " : string.Empty) + "Contrast Enhance Toggle";
				}

				/// <summary>
				/// Flips Bloom on each camera independently and saves mCamera's state as "Bloom".
				/// </summary>
				public void bloomAndFlareToggleS()
				{
								primaryOption.mCamera.GetComponent<Bloom>().enabled = !primaryOption.mCamera.GetComponent<Bloom>().enabled;
								primaryOption.oCamera.GetComponent<Bloom>().enabled = !primaryOption.oCamera.GetComponent<Bloom>().enabled;
								primaryOption.oCameraR.GetComponent<Bloom>().enabled = !primaryOption.oCameraR.GetComponent<Bloom>().enabled;
								PlayerPrefsX.SetBool("Bloom", primaryOption.mCamera.GetComponent<Bloom>().enabled);
								primaryOption.BloomLabel.text = (primaryOption.mCamera.GetComponent<Bloom>().enabled ? "<< " : string.Empty) + "Bloom Toggle";
				}

				/// <summary>
				/// Sets Bloom to the same value on all three cameras and saves it.
				/// </summary>
				public void bloomAndFlareToggle(bool toggleValue)
				{
								primaryOption.mCamera.GetComponent<Bloom>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<Bloom>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<Bloom>().enabled = toggleValue;
								PlayerPrefsX.SetBool("Bloom", primaryOption.mCamera.GetComponent<Bloom>().enabled);
								primaryOption.BloomLabel.text = (primaryOption.mCamera.GetComponent<Bloom>().enabled ? "<< " : string.Empty) + "Bloom Toggle";
				}

				/// <summary>
				/// Sets the six post effects on all three cameras to one value. The saved
				/// "AdvancedShaders" value reads mCamera's Vignetting.
				/// </summary>
				public void advancedShadersToggle(bool toggleValue)
				{
								primaryOption.mCamera.GetComponent<Vignetting>().enabled = toggleValue;
								primaryOption.mCamera.GetComponent<RangedAmbientObscurance>().enabled = toggleValue;
								primaryOption.mCamera.GetComponent<SSAOEffect>().enabled = toggleValue;
								primaryOption.mCamera.GetComponent<AntialiasingAsPostEffect>().enabled = toggleValue;
								primaryOption.mCamera.GetComponent<ColorCorrectionCurves>().enabled = toggleValue;
								primaryOption.mCamera.GetComponent<Tonemapping>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<Vignetting>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<RangedAmbientObscurance>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<SSAOEffect>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<AntialiasingAsPostEffect>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<ColorCorrectionCurves>().enabled = toggleValue;
								primaryOption.oCamera.GetComponent<Tonemapping>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<Vignetting>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<RangedAmbientObscurance>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<SSAOEffect>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<AntialiasingAsPostEffect>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<ColorCorrectionCurves>().enabled = toggleValue;
								primaryOption.oCameraR.GetComponent<Tonemapping>().enabled = toggleValue;
								PlayerPrefsX.SetBool("AdvancedShaders", primaryOption.mCamera.GetComponent<Vignetting>().enabled);
								primaryOption.AdvancedShadersLabel.text = (primaryOption.mCamera.GetComponent<Vignetting>().enabled ? "<< " : string.Empty) + "Advanced Shaders Toggle";
				}

				/// <summary>
				/// The saved value follows mCamera's Vignetting.
				/// </summary>
				public void advancedShadersToggleS()
				{
								// Each effect on each camera is flipped on its own, so any that
								// started out of step stay out of step.
								primaryOption.mCamera.GetComponent<Vignetting>().enabled = !primaryOption.mCamera.GetComponent<Vignetting>().enabled;
								primaryOption.mCamera.GetComponent<RangedAmbientObscurance>().enabled = !primaryOption.mCamera.GetComponent<RangedAmbientObscurance>().enabled;
								primaryOption.mCamera.GetComponent<SSAOEffect>().enabled = !primaryOption.mCamera.GetComponent<SSAOEffect>().enabled;
								primaryOption.mCamera.GetComponent<AntialiasingAsPostEffect>().enabled = !primaryOption.mCamera.GetComponent<AntialiasingAsPostEffect>().enabled;
								primaryOption.mCamera.GetComponent<ColorCorrectionCurves>().enabled = !primaryOption.mCamera.GetComponent<ColorCorrectionCurves>().enabled;
								primaryOption.mCamera.GetComponent<Tonemapping>().enabled = !primaryOption.mCamera.GetComponent<Tonemapping>().enabled;
								primaryOption.oCamera.GetComponent<Vignetting>().enabled = !primaryOption.oCamera.GetComponent<Vignetting>().enabled;
								primaryOption.oCamera.GetComponent<RangedAmbientObscurance>().enabled = !primaryOption.oCamera.GetComponent<RangedAmbientObscurance>().enabled;
								primaryOption.oCamera.GetComponent<SSAOEffect>().enabled = !primaryOption.oCamera.GetComponent<SSAOEffect>().enabled;
								primaryOption.oCamera.GetComponent<AntialiasingAsPostEffect>().enabled = !primaryOption.oCamera.GetComponent<AntialiasingAsPostEffect>().enabled;
								primaryOption.oCamera.GetComponent<ColorCorrectionCurves>().enabled = !primaryOption.oCamera.GetComponent<ColorCorrectionCurves>().enabled;
								primaryOption.oCamera.GetComponent<Tonemapping>().enabled = !primaryOption.oCamera.GetComponent<Tonemapping>().enabled;
								primaryOption.oCameraR.GetComponent<Vignetting>().enabled = !primaryOption.oCameraR.GetComponent<Vignetting>().enabled;
								primaryOption.oCameraR.GetComponent<RangedAmbientObscurance>().enabled = !primaryOption.oCameraR.GetComponent<RangedAmbientObscurance>().enabled;
								primaryOption.oCameraR.GetComponent<SSAOEffect>().enabled = !primaryOption.oCameraR.GetComponent<SSAOEffect>().enabled;
								primaryOption.oCameraR.GetComponent<AntialiasingAsPostEffect>().enabled = !primaryOption.oCameraR.GetComponent<AntialiasingAsPostEffect>().enabled;
								primaryOption.oCameraR.GetComponent<ColorCorrectionCurves>().enabled = !primaryOption.oCameraR.GetComponent<ColorCorrectionCurves>().enabled;
								primaryOption.oCameraR.GetComponent<Tonemapping>().enabled = !primaryOption.oCameraR.GetComponent<Tonemapping>().enabled;
								PlayerPrefsX.SetBool("AdvancedShaders", primaryOption.mCamera.GetComponent<Vignetting>().enabled);
								primaryOption.AdvancedShadersLabel.text = (primaryOption.mCamera.GetComponent<Vignetting>().enabled ? "<< " : string.Empty) + "Advanced Shaders Toggle";
				}

				/// <summary>
				/// Flips and stores the anisotropic flag under "antiOn" and updates the label.
				/// Nothing here applies it to textures.
				/// </summary>
				public void anistropicFilteringToggle()
				{
								primaryOption.anisotropicOn = !primaryOption.anisotropicOn;
								PlayerPrefsX.SetBool("antiOn", primaryOption.anisotropicOn);
								primaryOption.AnistropicFilteringLabel.text = (primaryOption.anisotropicOn ? "<< " : string.Empty) + "Anisotropic Filtering Toggle";
				}
				/// <summary>
				/// Calls toggleOculus on the camera script in the main player's children, then
				/// saves and labels whatever RPGCamera.activateOculus holds after that call.
				/// </summary>
				public void oculusToggle()
				{
								GOD.mainPlayer.GetComponentInChildren<RPGCamera>().toggleOculus();
								PlayerPrefsX.SetBool("OculusOn", RPGCamera.activateOculus);
								primaryOption.OculusRiftLabel.text = (RPGCamera.activateOculus ? "<<" : string.Empty) + "Oculus Toggle";
				}

				/// <summary>
				/// grassOn is static on optionGUI, so every reader sees the new value. It is stored
				/// under "GrassOn".
				/// </summary>
				public void GrassToggle()
				{
								optionGUI.grassOn = !optionGUI.grassOn;
								PlayerPrefsX.SetBool("GrassOn", optionGUI.grassOn);
								primaryOption.GrassLabel.text = (optionGUI.grassOn ? "<<" : string.Empty) + "Grass Toggle";
				}

				//statAlloc
				public void statGUI()
				{
								if (GOD.mainPlayer == null)
								{
												return;
								}

								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}

								playerName.text = GOD.mainPlayer.GetComponent<Player>().Name;
								mainStatText.text = "Main Stats - " + GOD.mainPlayer.GetComponent<Player>().Job.ToString().ToUpper();

								statList[0].text = "HP";
								statValues[0].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAX_HP];
								statList[1].text = "SP";
								statValues[1].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAX_SP];
								statList[2].text = "Physical Attack";
								statValues[2].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.PHYSICAL_ATTACK];
								statList[3].text = "Physical Defense";
								statValues[3].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.PHYSICAL_DEFENSE];
								statList[4].text = "Physical Accuracy";
								statValues[4].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.PHYSICAL_ACCURACY];
								statList[5].text = "Physical Evasion";
								statValues[5].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.PHYSICAL_EVASION];
								statList[6].text = "Magic Attack";
								statValues[6].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAGIC_ATTACK];
								statList[7].text = "Magic Defense";
								statValues[7].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAGIC_DEFENSE];
								statList[8].text = "Magic Accuracy";
								statValues[8].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAGIC_ACCURACY];
								statList[9].text = "Magic Evasion";
								statValues[9].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAGIC_EVASION];
								statList[10].text = "Fire Affinity";
								statValues[10].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.FIRE_AFFINITY];
								statList[11].text = "Water Affinity";
								statValues[11].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.WATER_AFFINITY];
								statList[12].text = "Earth Affinity";
								statValues[12].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.EARTH_AFFINITY];
								statList[13].text = "Thunder Affinity";
								statValues[13].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.THUNDER_AFFINITY];
								statList[14].text = "Darkness Affinity";
								statValues[14].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.DARKNESS_AFFINITY];
								statList[15].text = "Wood Affinity";
								statValues[15].text = string.Empty + GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.WOOD_AFFINITY];
								for (int i = 0; i < equipmentSlotButtons.Length; i++)
								{
												// A hovered filled slot shows the tooltip and
												// returns, which ends the scan for this event. A
												// slot that is not hovered hides the tooltip first,
												// so only the hovered slot, or none, leaves it
												// visible.
												if (equipmentSlotButtons[i].state == UIButtonColor.State.Hover)
												{

																if (!GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip((ATTACH_SLOT)i).Empty())
																{
																				Item tempItem = GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip((ATTACH_SLOT)i);
																				StatsTooltipWindow.alpha = 1;
																				StatsTooltipTransform.position = equipmentSlotButtons[i].transform.position;
																				StatsTooltipTitle.text = tempItem.name;
																				StatsTooltipDescription.text = tempItem.description;
																				// Missing stat keys count as 0. Weapons list level,
																				// attack and accuracy, armor lists defense and
																				// evasion, consumables list HP, SP and stamina, and
																				// any other type keeps the previous details text.
																				int phyATK = !tempItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_ATTACK) ? 0 : tempItem.WeaponStats.statList[STATS.PHYSICAL_ATTACK];
																				int magATK = !tempItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_ATTACK) ? 0 : tempItem.WeaponStats.statList[STATS.MAGIC_ATTACK];
																				int phyaccuracy = !tempItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_ACCURACY) ? 0 : tempItem.WeaponStats.statList[STATS.PHYSICAL_ACCURACY];
																				int magaccuracy = !tempItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_ACCURACY) ? 0 : tempItem.WeaponStats.statList[STATS.MAGIC_ACCURACY];
																				int phydefense = !tempItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_DEFENSE) ? 0 : tempItem.WeaponStats.statList[STATS.PHYSICAL_DEFENSE];
																				int magdefense = !tempItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_DEFENSE) ? 0 : tempItem.WeaponStats.statList[STATS.MAGIC_DEFENSE];
																				int phyevasion = !tempItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_EVASION) ? 0 : tempItem.WeaponStats.statList[STATS.PHYSICAL_EVASION];
																				int magevasion = !tempItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_EVASION) ? 0 : tempItem.WeaponStats.statList[STATS.MAGIC_EVASION];
																				int hp = !tempItem.WeaponStats.statList.ContainsKey(STATS.HP) ? 0 : tempItem.WeaponStats.statList[STATS.HP];
																				int sp = !tempItem.WeaponStats.statList.ContainsKey(STATS.SP) ? 0 : tempItem.WeaponStats.statList[STATS.SP];
																				int stamina = !tempItem.WeaponStats.statList.ContainsKey(STATS.STAMINA) ? 0 : tempItem.WeaponStats.statList[STATS.STAMINA];
																				if (tempItem.type == ITEMTYPE.WEAPON)
																				{
																								StatsTooltipDetails.text = "Lvl:" + tempItem.reqLvl + "  "
																								+ "Phy Atk:" + phyATK + "  "
																								+ "Phy Acc:" + phyaccuracy + "  "
																								+ "Mag Atk:" + magATK + "  "
																								+ "Mag Acc:" + magaccuracy;
																				}
																				else if (tempItem.type == ITEMTYPE.ARMOR)
																				{
																								StatsTooltipDetails.text = "Lvl:" + tempItem.reqLvl + "  "
																								+ "Phy Def:" + phydefense + "  "
																								+ "Phy Eva:" + phyevasion + "  "
																								+ "Mag Def:" + magdefense + "  "
																								+ "Mag Eva:" + magevasion;
																				}
																				else if (tempItem.type == ITEMTYPE.CONSUMABLE)
																				{
																								StatsTooltipDetails.text = "HP:" + hp + "  "
																								+ "SP:" + sp + "  "
																								+ "Stamina:" + stamina;
																				}
																				return;
																}
																else
																{
																				StatsTooltipWindow.alpha = 0;
																}
												}
												else
												{
																StatsTooltipWindow.alpha = 0;
												}
												// A press dequips the slot's item only if the
												// inventory is not full for that item name, then
												// saves equipment. The state is set back to Hover so
												// that the next GUI event does not handle the same
												// press again.
												if (equipmentSlotButtons[i].state == UIButtonColor.State.Pressed)
												{
																Item tempItem = GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip((ATTACH_SLOT)i);
																if (!GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip((ATTACH_SLOT)i).Empty())
																{
																				if (!GOD.mainPlayer.GetComponent<Player>().MyInventory.IsFull(tempItem.name))
																				{
																								GOD.mainPlayer.GetComponent<Player>().MyInventory.Dequip(i);
                                                                GOD.SaveEquipment();
																				}
																}
																equipmentSlotButtons[i].state = UIButtonColor.State.Hover;
																PopulateInventory();
																return;
												}
								}
				}

				public void turnOffStats()
				{
								showStats = false;
				}

				public void ToggleStats()
				{
								if (LoginWindow.activeSelf)
								{
												return;
								}
								showStats = !showStats;
				}

				//main hud
				private void hudGUI()
				{
								/*Imortant for screen resolution*/
								Matrix4x4 tMatrix;
								int width = 800;
								int height = 600;
								tMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f * Screen.width / width, 1.0f * Screen.height / height, 1.0f));
								GUI.matrix = tMatrix;
								/*Imortant for screen resolution*/

								if (primaryHUD.followCursor)
								{
												Event tempEvent = Event.current;
												GUI.DrawTexture(new Rect(tempEvent.mousePosition.x, tempEvent.mousePosition.y, primaryHUD.followWidthHeight.x, primaryHUD.followWidthHeight.y), primaryHUD.followImage);
								}

								if (GOD.mainPlayer != null)
								{
												if (primaryHUD == null)
												{
																if (GameObject.FindWithTag("mainHUD"))
																{
																				primaryHUD = GameObject.FindWithTag("mainHUD").GetComponent<statHUD>();
																}
												}

												if (showHud)
												{
																GUI.Label(primaryHUD.statusEffectPos, primaryHUD.statusEffectImage);
																xpCounter.text = GOD.mainPlayer.GetComponent<Player>().Exp + "/" + GOD.mainPlayer.GetComponent<Player>().ReqExp + " " + "XP";
																Item tempWeapon = GOD.mainPlayer.GetComponent<Player>().MyInventory.GetEquippedWeapon();
																// Hotkey slot i shows spell i of the equipped
																// weapon. The tooltip x position moves 70 units left
																// for each slot. Slots without a spell are
																// blanked and lose their colliders.
																for (int i = 0; i < hotkeySlots.Length; i++)
																{
																				// For slot 2, a hovered spell moves the tooltip root
																				// to x = 385 − 70 × 2 = 245. A spell name that
																				// Spell.FindSpell cannot resolve leaves that slot's
																				// collider and texture unchanged.
																				if (tempWeapon != null && i < tempWeapon.spells.Count)
																				{
																								if (i < tempWeapon.spells.Count)
																								{
																												Spell s = Spell.FindSpell(tempWeapon.spells[i]);
																												if (s != null)
																												{
																																hotkeySlots[i].GetComponent<BoxCollider>().enabled = true;
																																if (hotkeySlots[i].GetComponent<UIButton>().state == UIButtonColor.State.Hover)
																																{
																																				tooltipTitleUI.text = s.name;
																																				tooltipDescriptionUI.text = s.description;
																																				tooltipDetailsUI.text = string.Empty;
																																				tooltipRootUI.localPosition = new Vector3(385 - 70 * i, tooltipRootUI.localPosition.y, tooltipRootUI.localPosition.z);
																																}
																																hotkeySlots[i].mainTexture = s.Icon;
																												}
																								}
																				}
																				else
																				{
                                                    hotkeySlots[i].GetComponent<BoxCollider>().enabled = false;
																								hotkeySlots[i].mainTexture = null;
																				}
																}
																// Passes HP, max HP, SP, max SP and stamina to the
																// HUD bars.
																primaryHUD.setFraction(GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.HP], GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAX_HP],
																GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.SP], GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.MAX_SP],
																GOD.mainPlayer.GetComponent<Player>().MyStats.statList[STATS.STAMINA]);

																PartyController thisParty = GOD.mainPlayer.GetComponent<PartyController>();
																if (thisParty.InParty)
																{
																				// Slot 1 is filled when GetCount() is above 0 and
																				// slot 2 when it is above 2. Bar widths are current
																				// over max times healthStartingWidth, so 30 HP of
																				// 120 on a 100-wide bar gives 25.
																				if (thisParty.GetCount() > 0)
																				{
																								health1NumValue.text = thisParty.Members[1].Stats.statList[STATS.HP].ToString() + "/" + thisParty.Members[1].Stats.statList[STATS.MAX_HP].ToString();
																								sp1NumValue.text = thisParty.Members[1].Stats.statList[STATS.SP].ToString() + "/" + thisParty.Members[1].Stats.statList[STATS.MAX_SP].ToString();

																								health1.width = (int)(healthStartingWidth * ((float)thisParty.Members[1].Stats.statList[STATS.HP] / (float)thisParty.Members[1].Stats.statList[STATS.MAX_HP]));
																								sp1.width = (int)(healthStartingWidth * ((float)thisParty.Members[1].Stats.statList[STATS.SP] / (float)thisParty.Members[1].Stats.statList[STATS.MAX_SP]));
																				}
																				if (thisParty.GetCount() > 2)
																				{
																								health2NumValue.text = thisParty.Members[2].Stats.statList[STATS.HP].ToString() + "/" + thisParty.Members[2].Stats.statList[STATS.MAX_HP].ToString();
																								sp2NumValue.text = thisParty.Members[2].Stats.statList[STATS.SP].ToString() + "/" + thisParty.Members[2].Stats.statList[STATS.MAX_SP].ToString();

																								health2.width = (int)(healthStartingWidth * ((float)thisParty.Members[2].Stats.statList[STATS.HP] / (float)thisParty.Members[2].Stats.statList[STATS.MAX_HP]));
																								sp2.width = (int)(healthStartingWidth * ((float)thisParty.Members[2].Stats.statList[STATS.SP] / (float)thisParty.Members[2].Stats.statList[STATS.MAX_SP]));
																				}
																}
												}
								}

								// On a left press, an open context menu is closed when the pointer
								// is not over a player and not over any object inside
								// RightClickParent, by sending the same OnClick that OpenPopupList
								// uses to open it.
								if (Input.GetMouseButtonDown(0))
								{
												UIPopupList popupList = RightClickChild.GetComponent<UIPopupList>();
												Transform[] mySelf = RightClickParent.GetComponentsInChildren<Transform>();

												if (popupList.isOpen && !PlayerController.IsHoveringOverPlayer)
												{
																if (UICamera.hoveredObject == null)
																{
																				RightClickChild.SendMessage("OnClick", RightClickChild, SendMessageOptions.RequireReceiver);
																}
																else if (!(new ArrayList(mySelf).Contains(UICamera.hoveredObject.transform)))
																{
																				RightClickChild.SendMessage("OnClick", RightClickChild, SendMessageOptions.RequireReceiver);
																}
												}
								}

				}

				/// <summary>
				/// Also hides or shows name tags and the online-users label together with the HUD.
				/// </summary>
				private void ToggleHud()
				{
								showHud = !showHud;
								tagController.showTags = showHud;
								UsersOnlineLabel.enabled = showHud;
				}

				/// <summary>
				/// Opens the player context menu at a screen point: the point goes through cam into
				/// world space and then into RightClickParent's parent space. The list is left
				/// alone if it is already open.
				/// </summary>
				public void OpenPopupList(Vector3 position, Camera cam)
				{
								UIPopupList popupList = RightClickChild.GetComponent<UIPopupList>();
								if (popupList.isOpen)
								{
												return;
								}
								RightClickParent.SetActive(true);
								Vector3 pos = RightClickParent.transform.parent.InverseTransformPoint(cam.ScreenToWorldPoint(position));
								RightClickParent.transform.localPosition = pos;
								PartyController pc = GOD.mainPlayer.GetComponent<PartyController>();

								// The entries depend on the player's state. "Guild Invite" is
								// present only with a guild name, "Disband" only for a party
								// leader, and "Party Invite" when not in a party or when leading a
								// party that is not full. Entries not handled here keep whatever
								// the list already holds.
								if (GOD.mainPlayer.GetComponent<PlayerController>().GuildName != string.Empty)
								{
												if (!popupList.items.Contains("Guild Invite"))
												{
																popupList.items.Add("Guild Invite");
												}
								}
								else
								{
												if (popupList.items.Contains("Guild Invite"))
												{
																popupList.items.Remove("Guild Invite");
												}
								}
								if (pc.InParty && pc.IsLeader(GOD.username))
								{
												if (!popupList.items.Contains("Disband"))
												{
																popupList.items.Add("Disband");
												}
								}
								else
								{
												if (popupList.items.Contains("Disband"))
												{
																popupList.items.Remove("Disband");
												}
								}

								if (!pc.InParty || (pc.InParty && (!pc.Full() && pc.IsLeader(GOD.username))))
								{

												if (!popupList.items.Contains("Party Invite"))
												{
																popupList.items.Add("Party Invite");
												}

								}
								else
								{
												if (popupList.items.Contains("Party Invite"))
												{
																popupList.items.Remove("Party Invite");
												}
								}


								UIPopupList popup = RightClickChild.GetComponent<UIPopupList>();
								// Clearing the list before adding PopupListIntermediary keeps a
								// single handler registered, however many times the menu is
								// opened.
								popup.onChange.Clear();

								RightClickChild.SendMessage("OnClick", RightClickChild, SendMessageOptions.RequireReceiver);
								popup.onChange.Add(new EventDelegate(PopupListIntermediary));


				}

				/// <summary>
				/// Turns a pixel position into a world point through the camera's viewport: x and y
				/// are divided by the pixel size and clamped to 0–1, so (960, 540) on a 1920×1080
				/// camera becomes (0.5, 0.5). z passes through as the viewport depth.
				/// </summary>
				public static Vector3 GetScreenToGuiSpace(Vector3 pos, Transform localSpace, Camera cameraNGUI)
				{

								pos.x = Mathf.Clamp01(pos.x / cameraNGUI.pixelWidth);
								pos.y = Mathf.Clamp01(pos.y / cameraNGUI.pixelHeight);

								Vector3 worldPos = cameraNGUI.ViewportToWorldPoint(pos);

								return worldPos;
				}

				/// <summary>
				/// onChange handler for the context menu. It starts the coroutine below, which
				/// waits before it reads the choice.
				/// </summary>
				public void PopupListIntermediary()
				{
								StartCoroutine(PopupListSelection());
				}

				/// <summary>
				/// Waits one second, then acts on the list's value. Yielding false while the list
				/// is still open only pauses for a frame, after which the value is used anyway.
				/// </summary>
				public IEnumerator PopupListSelection()
				{

								yield return new WaitForSeconds(1.0f);
								UIPopupList popupList = RightClickChild.GetComponent<UIPopupList>();

								if (popupList.isOpen)
								{
												yield return false;
								}
								if (popupList.value == "Party Invite")
								{
												PlayerController selectedController = PlayerController.SelectedPopupCharacter.GetComponent<PlayerController>();
												PartyController myParty = GOD.mainPlayer.GetComponent<PartyController>();
												// Outside a party the request goes out with an empty
												// second name and a local party is formed. Inside a
												// party the request names Members[1] and the invitee
												// is added locally.
												if (!myParty.InParty)
												{
																GOD.netController.SendPartyRequest(selectedController.netId.Id, string.Empty);
																myParty.FormParty(selectedController.GetName(), selectedController.netId.Id, new Stats());
												}
												else
												{
																GOD.netController.SendPartyRequest(selectedController.netId.Id, myParty.Members[1].Name);
																myParty.Add(selectedController.GetName(), selectedController.netId.Id, new Stats());
												}
								}
								else if (popupList.value == "Trade Invite")
								{
												GOD.netController.SendTradeRequestNotification(PlayerController.SelectedPopupCharacter.GetComponent<Player>().Name);
								}
								else if (popupList.value == "Friend Invite")
								{
												GOD.FriendsHolder.AddFriend(PlayerController.SelectedPopupCharacter.GetComponent<Player>().Name);
								}
								else if (popupList.value == "Guild Invite")
								{
												yield break;
								}
								else if (popupList.value == "Disband")
								{
												// Disbanding tells the network, clears the local
												// PartyController and hides the party frame, in that
												// order.
												GOD.netController.DisbandParty(GOD.netController.GetPlayerId());
												GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().Disband();
												DisbandParty();
								}
				}

				/// <summary>
				/// Reuses the trade request window for a party invite from a new party. Only the
				/// accept button is rebound, the decline button keeps its handlers, and the empty
				/// JoiningOtherName tells AcceptPartyInvite to form a two-person party.
				/// </summary>
				public void PartyRequestWindowOn(string senderName)
				{
								tradeRequestLabel.text = "[FF0000][i]" + "\"" + senderName + "\"" + "[/i][-] has sent you a party request.\n\nDo you accept?";
								tradeRequestAcceptButton.onClick.Clear();
								tradeRequestAcceptButton.onClick.Add(new EventDelegate(AcceptPartyInvite));

								JoiningSenderName = senderName;
								JoiningOtherName = string.Empty;
								tradeRequestWindow.SetActive(true);
				}

				/// <summary>
				/// Invite into an existing party: otherMember is stored so AcceptPartyInvite adds
				/// that member as well.
				/// </summary>
				public void PartyRequestWindowOn(string senderName, string otherMember)
				{
								tradeRequestLabel.text = "[FF0000][i]" + "\"" + senderName + "\"" + "[/i][-] has sent you a party request.\n\nDo you accept?";
								tradeRequestAcceptButton.onClick.Clear();
								tradeRequestAcceptButton.onClick.Add(new EventDelegate(AcceptPartyInvite));
								JoiningSenderName = senderName;
								JoiningOtherName = otherMember;
								tradeRequestWindow.SetActive(true);
				}

				/// <summary>
				/// Both paths need GOD.FindPlayer to find each stored name. The new-party path asks
				/// the network to create the party with the sender's id, our id and username, then
				/// forms the party locally with the sender as leader.
				/// </summary>
				public void AcceptPartyInvite()
				{
								if (JoiningOtherName == string.Empty)
								{
												//this is a new party just from the two of you
												PlayerController theController = (GOD.FindPlayer(JoiningSenderName)).GetComponent<PlayerController>();
												GOD.netController.CreateParty(theController.netId.Id, GOD.netController.GetPlayerId(), GOD.username);
												member1.text = JoiningSenderName;
												partyUI.SetActive(true);
												secondMemberUI.SetActive(false);
												PartyController myParty = GOD.mainPlayer.GetComponent<PartyController>();
												myParty.FormParty(theController.GetName(), theController.netId.Id, new Stats());
												myParty.SetLeader(theController.GetName());

								}
								else
								{
												//alterate the party and add in the other member and make the sender leader
												PlayerController senderController = (GOD.FindPlayer(JoiningSenderName)).GetComponent<PlayerController>();
												// Existing-party path: forms the party around the
												// sender as leader, joins it over the network, adds
												// the other member and fills both party slots.
												PlayerController otherController = (GOD.FindPlayer(JoiningOtherName)).GetComponent<PlayerController>();

												PartyController myParty = GOD.mainPlayer.GetComponent<PartyController>();
												myParty.FormParty(senderController.GetName(), senderController.netId.Id, new Stats());
												myParty.SetLeader(senderController.GetName());
												// Sent once in the party (JoinParty needs InParty): the
												// party's id is its leader's.
												GOD.netController.JoinParty(myParty.GetPartyId());
												myParty.Add(otherController.GetName(), otherController.netId.Id, new Stats());
												member1.text = JoiningSenderName;
												partyUI.SetActive(true);
												member2.text = JoiningOtherName;
												secondMemberUI.SetActive(true);

								}
								tradeRequestWindow.SetActive(false);
				}

				public void PartyRequestAccepted(string name)
				{
								member1.text = name;
								partyUI.SetActive(true);
								secondMemberUI.SetActive(false);
				}

				/// <summary>
				/// Fills slot 2 from Members[2] of the main player's party.
				/// </summary>
				public void PartyJoinAccepted()
				{
								member2.text = GOD.mainPlayer.GetComponent<PartyController>().Members[2].Name;
								secondMemberUI.SetActive(true);
				}

				public void DisbandParty()
				{
								partyUI.SetActive(false);
								secondMemberUI.SetActive(false);
				}
				/// <summary>
				/// Runs only while some object is tagged "Player". It rebuilds the list on every
				/// GUI event from every "People" object's name and CurrentWarpLocation. The holder
				/// is activated here but never hidden here.
				/// </summary>
				public void debugUI()
				{
								if (GameObject.FindWithTag("Player"))
								{
												if (!onlineUserHolder.activeSelf)
												{
																onlineUserHolder.SetActive(true);
												}

												allDebugPlayers = GameObject.FindGameObjectsWithTag("People");
												userList.text = string.Empty;
												for (int i = 0; i < allDebugPlayers.Length; i++)
												{
																string name = allDebugPlayers[i].GetComponent<Player>().Name;
																string warpname = allDebugPlayers[i].GetComponent<PlayerController>().CurrentWarpLocation;
																userList.text += "[u][i]" + name + "[/i][/u]" + " - " + "\"" + warpname + "\"" + '\n' + '\n';
												}
								}
				}

				public void mailUI()
				{

				}

				/// <summary>
				/// Update overwrites isTyping from UI focus on the next frame, so a value set here
				/// lasts at most until then.
				/// </summary>
				public void IsTyping(bool typeState)
				{
								isTyping = typeState;
				}

				/// <summary>
				/// Deletes the selected message index and redraws the subjects.
				/// CurrentlySelectedMessage is not changed.
				/// </summary>
				public void DeleteMessage()
				{
								GOD.flashMailHolder.Delete(FlashMailData.CurrentlySelectedMessage);
								ResetMessages();
				}

				/// <summary>
				/// Sends the body, recipient and subject, in that order. Taking no arguments, it
				/// sits beside Component.SendMessage rather than replacing it, so calls that pass a
				/// method name still reach Unity's version.
				/// </summary>
				public void SendMessage()
				{
								GOD.flashMailHolder.SendMail(FlashMailData.MessageInput.value, FlashMailData.UsernameInput.value, FlashMailData.SubjectInput.value);
				}

				/// <summary>
				/// Fills the subject labels with a window of messages starting at MessageOffset;
				/// empty slots and slots past the end are blanked.
				/// </summary>
				public void ResetMessages()
				{
								// With 5 labels, offset 3 and 6 stored messages, labels 0–2 show
								// messages 3–5 and labels 3–4 are blank. Null messages inside the
								// range are also blanked.
								int offset = FlashMailData.MessageOffset;
								for (int i = 0; i < FlashMailData.NewMessageLabels.Length; i++)
								{
												if (i + offset < GOD.flashMailHolder.myMessages.Length && GOD.flashMailHolder.myMessages[i + offset] != null)
												{
																FlashMailData.NewMessageLabels[i].text = GOD.flashMailHolder.myMessages[i + offset].Subject;
												}
												else
												{
																FlashMailData.NewMessageLabels[i].text = string.Empty;
												}
								}
				}

				/// <summary>
				/// The offset can rise to the message count, where every label is blank. With 6
				/// messages it stops at 6.
				/// </summary>
				public void OffsetMailUp()
				{
								if (FlashMailData.MessageOffset < GOD.flashMailHolder.myMessages.Length)
								{
												FlashMailData.MessageOffset += 1;
								}
								ResetMessages();
				}

				/// <summary>
				/// Floors the offset at 0.
				/// </summary>
				public void OffsetMailDown()
				{
								if (FlashMailData.MessageOffset > 0)
								{
												FlashMailData.MessageOffset -= 1;
								}
								ResetMessages();
				}

				/// <summary>
				/// The selection is the button's index plus the scroll offset. An unknown button
				/// leaves the selection unchanged, and DisplayMail still runs.
				/// </summary>
				public void CheckMailSelection(UIButton button)
				{
								for (int i = 0; i < FlashMailData.NewMessageButtons.Length; i++)
								{
												if (FlashMailData.NewMessageButtons[i] == button)
												{
																FlashMailData.CurrentlySelectedMessage = i + FlashMailData.MessageOffset;
																break;
												}
								}
								DisplayMail();
				}

				/// <summary>
				/// Shows the message only for an index inside the array that holds a non-null
				/// message. It locks the inputs first, then copies sender, subject and body into
				/// both the labels and the inputs.
				/// </summary>
				public void DisplayMail()
				{
								int messageIndex = FlashMailData.CurrentlySelectedMessage;
								if (messageIndex < GOD.flashMailHolder.myMessages.Length && messageIndex >= 0 && GOD.flashMailHolder.myMessages[messageIndex] != null)
								{
												SetMessageReadOnly();
												FlashMailData.UsernameLabel.text = GOD.flashMailHolder.myMessages[messageIndex].Sender;
												FlashMailData.UsernameInput.value = FlashMailData.UsernameLabel.text;
												FlashMailData.SubjectLabel.text = GOD.flashMailHolder.myMessages[messageIndex].Subject;
												FlashMailData.SubjectInput.value = FlashMailData.SubjectLabel.text;
												FlashMailData.MessageLabel.text = GOD.flashMailHolder.myMessages[messageIndex].Message;
												FlashMailData.MessageInput.value = FlashMailData.MessageLabel.text;
												ResetMessages();
								}
				}

				/// <summary>
				/// Unlocks the three inputs and fills labels and inputs with placeholder text, so
				/// the placeholder is sent as is unless the player replaces it.
				/// </summary>
				public void NewMessage()
				{
								FlashMailData.IsReading = false;
								FlashMailData.UsernameInput.enabled = true;
								FlashMailData.SubjectInput.enabled = true;
								FlashMailData.MessageInput.enabled = true;
								FlashMailData.UsernameLabel.text = "Username";
								FlashMailData.UsernameInput.value = FlashMailData.UsernameLabel.text;
								FlashMailData.SubjectLabel.text = "Subject";
								FlashMailData.SubjectInput.value = FlashMailData.SubjectLabel.text;
								FlashMailData.MessageLabel.text = "Message...";
								FlashMailData.MessageInput.value = FlashMailData.MessageLabel.text;
				}

				public void SetMessageReadOnly()
				{
								FlashMailData.IsReading = true;
								FlashMailData.UsernameInput.enabled = false;
								FlashMailData.SubjectInput.enabled = false;
								FlashMailData.MessageInput.enabled = false;
				}

				/// <summary>
				/// Returns at once unless the trade is on. Otherwise it stops panning and combat,
				/// shows both GP amounts, and handles tooltips and removals for the trade grids on
				/// every GUI event.
				/// </summary>
				public void TradeUI()
				{
								TradeController tc = GOD.mainPlayer.GetComponent<TradeController>();
								if (!tc.On)
								{
												return;
								}
								RPGCamera.CanPanCamera = false;
								if (!GOD.warpHolder.InRootTown())
								{

												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
								myGpLabel.text = tc.GpSending + "GP";
								theirGpLabel.text = tc.TradeTarget.GetComponent<TradeController>().GpSending + "GP";


								if (tc.Accept)
								{
												tradeButton.defaultColor = Color.grey;
												waitingLabel.enabled = true;
												waitingLabel.text = "Waiting for other player...";
								}
								else
								{
												tradeButton.defaultColor = Color.white;
								}

								// Runs after the local check, so when both sides have accepted the
								// label ends as "Waiting for you...". The label is enabled here
								// but is not disabled anywhere in this method.
								if (tc.TradeTarget.GetComponent<TradeController>().Accept)
								{
												waitingLabel.enabled = true;
												waitingLabel.text = "Waiting for you...";
								}

								for (int i = 0; i < TradeInventoryButtons.Length; i++)
								{
												// A hovered non-empty bag slot shows its tooltip and
												// returns, so the offer grid is skipped for that
												// event. The bag tooltip is hidden only when no
												// filled slot is hovered.
												if (TradeInventoryButtons[i].state == UIButtonColor.State.Hover)
												{
																if (!GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i].Empty())
																{
																				List<Item> myInv = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items;
																				TradeInventoryTooltipWindow.alpha = 1;
																				TradeInventoryTooltipWindow.transform.position = TradeInventoryButtons[i].transform.position;
																				TradeInventoryTooltipTitleUI.text = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i].name;
																				TradeInventoryTooltipDescriptionUI.text = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i].description;
																				TradeInventoryTooltipDetailsUI.text = "Level: " + myInv[i].reqLvl + " - " + "Class: " + myInv[i].job.ToString() + " - Blessing: " + myInv[i].blessing + " - Rarity: " + myInv[i].rarity;
																				return;
																}
												}
								}
								TradeInventoryTooltipWindow.alpha = 0;

								for (int i = 0; i < TradingItemsButtons.Length; i++)
								{
												if (TradingItemsButtons[i].state == UIButtonColor.State.Hover)
												{
																// Offer buttons cover both sides. With 15 offer
																// slots, buttons 0–14 read our slots, and button 17
																// maps to 17 − 15 = 2, the other trader's slot 2.
																int pos = ItemPosClamp(i, 0, GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length - 1);
																if (i < GOD.mainPlayer.GetComponent<TradeController>().tradeItems.Length)
																{
																				if (GOD.mainPlayer.GetComponent<TradeController>().tradeItems[pos].Name != string.Empty)
																				{
																								TradingItemsTooltipWindow.alpha = 1;
																								TradingItemsTooltipWindow.transform.position = TradingItemsButtons[i].transform.position;
																								TradingItemsTooltipTitle.text = GOD.mainPlayer.GetComponent<TradeController>().tradeItems[pos].Name;
																								TradingItemsTooltipDescription.text = ITEMLIST.GetItem(TradingItemsTooltipTitle.text).description;
																								TradingItemsTooltipDetails.text = "Blessing: " + GOD.mainPlayer.GetComponent<TradeController>().tradeItems[pos].Blessing + " - "
																								+ "Rarity: " + GOD.mainPlayer.GetComponent<TradeController>().tradeItems[pos].Rarity;
																								return;
																				}
																}
																else
																{
																				TradeController tc2 = GOD.mainPlayer.GetComponent<TradeController>().TradeTarget.GetComponent<TradeController>();
																				if (tc2.tradeItems[pos].Name != string.Empty)
																				{
																								TradingItemsTooltipWindow.alpha = 1;
																								TradingItemsTooltipWindow.transform.position = TradingItemsButtons[i].transform.position;
																								TradingItemsTooltipTitle.text = tc2.tradeItems[pos].Name;
																								TradingItemsTooltipDescription.text = ITEMLIST.GetItem(TradingItemsTooltipTitle.text).description;
																								TradingItemsTooltipDetails.text = "Blessing: " + tc2.tradeItems[pos].Blessing + " - " + "Rarity: " + tc2.tradeItems[pos].Rarity;
																								return;
																				}
																}
												}
												else if (TradingItemsButtons[i].state == UIButtonColor.State.Pressed)
												{
																// Only our own slots (i below the slot count) can be
																// removed by pressing. The state goes back to Hover
																// so the press is handled once.
																TradingItemsButtons[i].state = UIButtonColor.State.Hover;
																TradeController tc2 = GOD.mainPlayer.GetComponent<TradeController>();
																if (i < tc2.tradeItems.Length)
																{
																				if (tc2.tradeItems[i].Name != string.Empty)
																				{
																								tc2.AddOrRemoveInventoryItem(i, false);
																								RefreshIcons();
																								return;
																				}
																}
												}
								}
								TradingItemsTooltipWindow.alpha = 0;
				}

				/// <summary>
				/// Wraps a value above max once: min + (value − max − 1). With 0..14, 20 gives 5
				/// and 31 gives 16, which is still above max. Values below min become min.
				/// </summary>
				public int ItemPosClamp(int value, int min, int max)
				{
								if (value > max)
								{
												return min + (value - (max + 1));
								}
								else if (value < min)
								{
												return min;
								}
								return value;
				}

				/// <summary>
				/// Prepares the trade window: hides the request, clears the tooltips, records the
				/// tooltip position and blanks both offer grids. The loop length comes from
				/// myTradeAmount, so the other three offer arrays must be at least as long.
				/// </summary>
				public void SetupTrade()
				{
								waitingLabel.enabled = false;
								tradeRequestWindow.SetActive(false);
								descriptionTooltip.text = string.Empty;
								titleTooltip.text = string.Empty;
								defaultTP = tooltipTransform.localPosition;
								for (int i = 0; i < myTradeAmount.Length; i++)
								{
												myTradeAmount[i].text = "x0";
												theirTradeAmount[i].text = "x0";
												myTradeTexture[i].mainTexture = null;
												theirTradeTexture[i].mainTexture = null;
								}
				}

				/// <summary>
				/// Adds to the existing handlers without clearing, so each call adds another copy
				/// and a second call makes each button run its action twice. Five buttons are
				/// reached through GOD.guiHolder and the two GP buttons through this instance.
				/// </summary>
				public void SetupDelegates()
				{
								GOD.guiHolder.cancelButton.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().TerminateTrade));
								GOD.guiHolder.closeWindow.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().TerminateTrade));
								GOD.guiHolder.tradeButton.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().ExecuteTrade));
								GOD.guiHolder.tradeRequestAcceptButton.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().AcceptTradeRequest));
								GOD.guiHolder.tradeRequestDeclineButton.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().DeclineTradeRequest));
								addGP.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().AddGp));
								removeGP.onClick.Add(new EventDelegate(GOD.mainPlayer.GetComponent<TradeController>().SubtractGp));
				}

				/// <summary>
				/// Returns if there is no trade partner. Otherwise it redraws the bag, then our
				/// offer from our TradeController, then the partner's offer, where a slot shows
				/// only with a name and an amount above 0.
				/// </summary>
				public void RefreshIcons()
				{
								if (GOD.mainPlayer.GetComponent<TradeController>().TradeTarget == null)
								{
												return;
								}
								TradeController.TradeInfo[] tempTradeItems = GOD.mainPlayer.GetComponent<TradeController>().TradeTarget.GetComponent<TradeController>().tradeItems;
								TradeController tc = GOD.mainPlayer.GetComponent<TradeController>();
								List<Item> myTrade = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items;
								for (int i = 0; i < myTrade.Count && i < TradeInventoryAmounts.Length; i++)
								{
												TradeInventoryAmounts[i].text = "x" + myTrade[i].amount;
												TradeInventoryTextures[i].mainTexture = GOD.systemHolder.GetIcon(myTrade[i]);
								}
								// Blanks our empty-named offer slots. The next loop then writes
								// ItemIcon and Amount into every slot it reaches.
								for (int i = 0; i < myTradeTexture.Length; i++)
								{
												if (tc.tradeItems[i].Name == string.Empty)
												{
																myTradeTexture[i].mainTexture = null;
																myTradeAmount[i].text = "x0";
												}
								}
								for (int i = 0; i < myTradeTexture.Length && i < tc.tradeItems.Length; i++)
								{
												myTradeTexture[i].mainTexture = tc.tradeItems[i].ItemIcon;
												myTradeAmount[i].text = "x" + tc.tradeItems[i].Amount;
								}

								for (int i = 0; i < theirTradeTexture.Length; i++)
								{
												if (tempTradeItems[i].Name != string.Empty && tempTradeItems[i].Amount > 0)
												{
																theirTradeTexture[i].mainTexture = tempTradeItems[i].ItemIcon;
																theirTradeAmount[i].text = "x" + tempTradeItems[i].Amount;
												}
												else
												{
																theirTradeTexture[i].mainTexture = null;
																theirTradeAmount[i].text = "x0";
												}
								}
				}

				/// <summary>
				/// Clears the trade flag, hides the window and resets the waiting label. TradeUI
				/// stops being called once the flag is false.
				/// </summary>
				public void TradeWindowOff()
				{
								ShowTradeWindow = false;
								tradeWindow.SetActive(false);
								waitingLabel.enabled = false;
								waitingLabel.text = string.Empty;
				}

				public void TradeWindowOn()
				{
								ShowTradeWindow = true;
								tradeWindow.SetActive(true);
				}

				public void TradeRequestWindowOff()
				{
								tradeRequestWindow.SetActive(false);
				}

				/// <summary>
				/// Rebinds the shared accept button to the trade handler and sets ShowTradeWindow
				/// right away. Until the TradeController turns On, TradeUI returns immediately.
				/// </summary>
				public void TradeRequestWindowOn(string senderName)
				{
								tradeRequestLabel.text = "[FF0000][i]" + "\"" + senderName + "\"" + "[/i][-] has sent you a trade request.\n\nDo you accept?";
								tradeRequestAcceptButton.onClick.Clear();
								tradeRequestAcceptButton.onClick.Add(new EventDelegate(AcceptTradeRequest));
								ShowTradeWindow = true;
								tradeRequestWindow.SetActive(true);
				}

				public void AcceptTradeRequest()
				{
								GOD.mainPlayer.GetComponent<TradeController>().AcceptTradeRequest();
				}

				public void DeclineTradeRequest()
				{
								GOD.mainPlayer.GetComponent<TradeController>().DeclineTradeRequest();
								tradeRequestWindow.SetActive(false);
				}

				/// <summary>
				/// Ends the trade and clears the flag. The trade window GameObject is left as it
				/// is, and TradeWindowOff hides it.
				/// </summary>
				public void EndTrade()
				{
								GOD.mainPlayer.GetComponent<TradeController>().TerminateTrade();
								ShowTradeWindow = false;
				}

				public void AddGp()
				{
								GOD.mainPlayer.GetComponent<TradeController>().AddGp();
				}

				public void RemoveGp()
				{
								GOD.mainPlayer.GetComponent<TradeController>().SubtractGp();
				}

				public void AcceptTrade()
				{
								GOD.mainPlayer.GetComponent<TradeController>().ExecuteTrade();
				}
				public void CancelTrade()
				{
								GOD.mainPlayer.GetComponent<TradeController>().TerminateTrade();
				}

				/// <summary>
				/// Finds the clicked bag texture and offers that slot. AddOrRemoveInventoryItem
				/// returns the offer slot used, or −1, and only a real slot gets the bag icon and
				/// amount copied.
				/// </summary>
				public void AddSelectTradeItem(GameObject _item)
				{
								for (int i = 0; i < TradeInventoryTextures.Length; i++)
								{
												if (TradeInventoryTextures[i].gameObject == _item)
												{
																TradeController tc = GOD.mainPlayer.GetComponent<TradeController>();
																Inventory inv = GOD.mainPlayer.GetComponent<Player>().MyInventory;
																int newPosition = GOD.mainPlayer.GetComponent<TradeController>().AddOrRemoveInventoryItem(i, true);
																if (newPosition != -1)
																{
																				myTradeTexture[newPosition].mainTexture = TradeInventoryTextures[i].mainTexture;
																				myTradeAmount[newPosition].text = "x" + GOD.mainPlayer.GetComponent<TradeController>().tradeItems[newPosition].Amount;
																}
												}
								}
				}

				/// <summary>
				/// Clears the clicked offer slot's icon, takes the item back, then redraws both
				/// grids through RefreshIcons.
				/// </summary>
				public void RemoveSelectedTradeItem(GameObject _item)
				{
								for (int i = 0; i < myTradeTexture.Length; i++)
								{
												if (myTradeTexture[i].gameObject == _item)
												{
																myTradeTexture[i].mainTexture = null;
																GOD.mainPlayer.GetComponent<TradeController>().AddOrRemoveInventoryItem(i, false);
																RefreshIcons();
																return;
												}
								}
				}

				//trading
				public void setGpValue()
				{
								if (_gpValue <= GOD.mainPlayer.GetComponent<Player>().MyInventory.Gold)
								{
												GOD.mainPlayer.GetComponent<TradeController>().GpSending = _gpValue;
												gpEditWindow.SetActive(false);
								}
				}

				public void enableGPWindow()
				{
								gpEditWindow.SetActive(true);
				}

				IEnumerator FocusControl()
				{
								yield return 0;
								yield return 0;
								GUI.FocusControl("Chat input field");
				}

				public void turnOff()
				{
								showChat = false;
				}

				public void turnOn()
				{
								showChat = true;
				}

				/// <summary>
				/// Static chat helper. It posts msg as "System" with type 0 and location 0 at the
				/// position of the object tagged "Player", so such an object must exist.
				/// </summary>
				public static void debug(string msg)
				{
								Vector3 pos = GameObject.FindWithTag("Player").transform.position;
								GOD.systemHolder.ApplyGlobalChatText("System", msg, 0, pos, 0);
				}

				/// <summary>
				/// Overwritten by chatGUI on its next call, which copies chatLabel.text into
				/// inputField.
				/// </summary>
				public void setInputText(string msg)
				{
								inputField = msg;
				}

				/// <summary>
				/// Hides the chat, HUD and action bar directly, then through showHud, which also
				/// calls primaryOption.UpdateOptions.
				/// </summary>
				public void ShowDeathUI()
				{
								deathWindow.SetActive(true);
								chatGameObject.SetActive(false);
								primaryHUDGameObject.SetActive(false);
								actionBarGameObject.SetActive(false);
								showHud = false;
				}

				/// <summary>
				/// Reverses ShowDeathUI: hides the death window and shows the chat, HUD and action
				/// bar again.
				/// </summary>
				public void CloseDeathUI()
				{
								deathWindow.SetActive(false);
								chatGameObject.SetActive(true);
								primaryHUDGameObject.SetActive(true);
								chatGameObject.SetActive(true);
								actionBarGameObject.SetActive(true);
								showHud = true;
				}

				/// <summary>
				/// Hides the HUD and shows warpDisplayUI with warpLocationName. endWarp hides it
				/// and brings the HUD back.
				/// </summary>
				public void beginWarp()
				{
								showHud = false;
								warpDisplayLabel.text = warpLocationName;
								warpDisplayUI.SetActive(true);
				}

				public void endWarp()
				{
								warpDisplayUI.SetActive(false);
								warpDisplayLabel.text = warpLocationName;
								showHud = true;
				}


				/// <summary>
				/// Runs on every GUI event while the bag is open. It stops panning and combat,
				/// updates the gold label and handles slot hover and press. Each case returns after
				/// the first slot it handles.
				/// </summary>
				public void InventoryGui()
				{
								RPGCamera.CanPanCamera = false;

								if (!GOD.warpHolder.InRootTown())
								{
												if (CombatController.AllowCombat)
												{
																CombatController.AllowCombat = false;
												}
								}
                Event tempEvent = Event.current;

								GoldLabel.text = GOD.mainPlayer.GetComponent<Player>().MyInventory.Gold + " GP";
								for (int i = 0; i < inventoryButtons.Length; i++)
								{
												if (inventoryButtons[i].state == UIButtonColor.State.Hover)
												{
													if (!GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i].Empty())
													{
																	Item currentItem = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i];
																	InventoryTooltipWindow.alpha = 1;
																	InventoryTooltipTransform.position = inventoryButtons[i].transform.position;
																	InventoryTooltipTitle.text = currentItem.name;
																	InventoryTooltipDescription.text = currentItem.description;
																	int phyATK = !currentItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_ATTACK) ? 0 : currentItem.WeaponStats.statList[STATS.PHYSICAL_ATTACK];
																	int magATK = !currentItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_ATTACK) ? 0 : currentItem.WeaponStats.statList[STATS.MAGIC_ATTACK];
																	int phyaccuracy = !currentItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_ACCURACY) ? 0 : currentItem.WeaponStats.statList[STATS.PHYSICAL_ACCURACY];
																	int magaccuracy = !currentItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_ACCURACY) ? 0 : currentItem.WeaponStats.statList[STATS.MAGIC_ACCURACY];
																	int phydefense = !currentItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_DEFENSE) ? 0 : currentItem.WeaponStats.statList[STATS.PHYSICAL_DEFENSE];
																	int magdefense = !currentItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_DEFENSE) ? 0 : currentItem.WeaponStats.statList[STATS.MAGIC_DEFENSE];
																	int phyevasion = !currentItem.WeaponStats.statList.ContainsKey(STATS.PHYSICAL_EVASION) ? 0 : currentItem.WeaponStats.statList[STATS.PHYSICAL_EVASION];
																	int magevasion = !currentItem.WeaponStats.statList.ContainsKey(STATS.MAGIC_EVASION) ? 0 : currentItem.WeaponStats.statList[STATS.MAGIC_EVASION];
																	int hp = !currentItem.WeaponStats.statList.ContainsKey(STATS.HP) ? 0 : currentItem.WeaponStats.statList[STATS.HP];
																	int sp = !currentItem.WeaponStats.statList.ContainsKey(STATS.SP) ? 0 : currentItem.WeaponStats.statList[STATS.SP];
																	int stamina = !currentItem.WeaponStats.statList.ContainsKey(STATS.STAMINA) ? 0 : currentItem.WeaponStats.statList[STATS.STAMINA];
																	if (currentItem.type == ITEMTYPE.WEAPON)
																	{
																					InventoryTooltipDetails.text = "Lvl:" + currentItem.reqLvl + "  "
																					+ "Phy Atk:" + phyATK + "  "
																					+ "Phy Acc:" + phyaccuracy + "  "
																					+ "Mag Atk:" + magATK + "  "
																					+ "Mag Acc:" + magaccuracy;
																	}
																	else if (currentItem.type == ITEMTYPE.ARMOR)
																	{
																					InventoryTooltipDetails.text = "Lvl:" + currentItem.reqLvl + "  "
																					+ "Phy Def:" + phydefense + "  "
																					+ "Phy Eva:" + phyevasion + "  "
																					+ "Mag Def:" + magdefense + "  "
																					+ "Mag Eva:" + magevasion;
																	}
																	else if (currentItem.type == ITEMTYPE.CONSUMABLE)
																	{
																					InventoryTooltipDetails.text = "HP:" + hp + "  "
																					+ "SP:" + sp + "  "
																					+ "Stamina:" + stamina;
																	}
																	return;
													}
									}
									else if (inventoryButtons[i].state == UIButtonColor.State.Pressed)
									{
													Item currentItem = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[i];
                          // Left button equips only when the item's equipment slot is empty, the
                          // job matches or the item has JOB.NONE, and the player's Level is at
                          // least reqLvl. Weapons and armor spawn their model before Equip.
                          if (tempEvent.button == 0)
                          {
                            if (GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip(currentItem.equipmentSlot).Empty())
                            {
                              if (GOD.mainPlayer.GetComponent<Player>().Job == currentItem.job || currentItem.job == JOB.NONE)
                              {
                                if (GOD.mainPlayer.GetComponent<Player>().Level >= currentItem.reqLvl)
                                {
                                  if (currentItem.type == ITEMTYPE.WEAPON || currentItem.type == ITEMTYPE.ARMOR)
                                  {
                                    GOD.systemHolder.SpawnWeapon(currentItem, GOD.mainPlayer, false, true);
                                  }
                                  GOD.mainPlayer.GetComponent<Player>().MyInventory.Equip(i);
                                  GOD.SaveEquipment();
                                }
                              }
                            }
                          }
                          else if (tempEvent.button == 1)
                          {
                            GOD.mainPlayer.GetComponent<Player>().MyInventory.Remove(i,1);
                            GOD.SaveEquipment();
                          }
														// The press state is set back to Hover and the
														// textures are refreshed, so the same press is not
														// handled on the next GUI event.
														inventoryButtons[i].state = UIButtonColor.State.Hover;
														PopulateInventory();
                            return;
									}
								}
								InventoryTooltipWindow.alpha = 0;
				}

				public void DeactivateInventoryWindow()
				{
								ShowInventory = false;
				}

				/// <summary>
				/// PopulateInventory runs here and again inside the ShowInventory setter.
				/// </summary>
				public void ToggleInventoryWindow()
				{
								if (LoginWindow.activeSelf)
								{
												return;
								}
								PopulateInventory();
								ShowInventory = !ShowInventory;
				}

				/// <summary>
				/// The window shows as many bag slots as it has textures. Only consumables show a
				/// count. Equipment slot i is read as ATTACH_SLOT i.
				/// </summary>
				public void PopulateInventory()
				{
								List<Item> myinventory = GOD.mainPlayer.GetComponent<Player>().MyInventory.Items;
								Inventory inventory = GOD.mainPlayer.GetComponent<Player>().MyInventory;
								// Updates slots up to the smaller of the item count and the
								// texture count. With 24 items and 30 textures, slots 24–29 keep
								// whatever they last showed.
								for (int i = 0; i < myinventory.Count && i < inventoryTextures.Length; i++)
								{
												inventoryTextures[i].mainTexture = GOD.systemHolder.GetIcon(myinventory[i]);
												if (myinventory[i].Empty())
												{
																inventoryAmount[i].text = string.Empty;
												}
												else if (myinventory[i].type == ITEMTYPE.CONSUMABLE)
												{
																inventoryAmount[i].text = "x" + myinventory[i].amount;
												}
												else
												{
																inventoryAmount[i].text = string.Empty;
												}
								}

								for (int i = 0; i < equipmentSlots.Length; i++)
								{
												equipmentSlots[i].mainTexture = GOD.systemHolder.GetIcon(inventory.FindEquip((ATTACH_SLOT)i));
								}
				}

				/// <summary>
				/// One chat line. type selects the tabs that show it (see chatGUI), and mine
				/// defaults to true, so entries that are not marked otherwise are drawn as the
				/// local player's. sender and text start empty.
				/// </summary>
				public class ChatEntry
				{
								public int type;
								public string sender;
								public string text;
								public bool mine = true;

								public ChatEntry()
								{
												sender = string.Empty;
												text = string.Empty;
								}
				}

}
