/*
 * Drives the login screen: it restores the saved username, reads credentials from the GUI and
 * calls netGod to log in, create accounts, store keys and check moderator status. Login does not
 * call the network directly; it queues LoginUpdate, which LateUpdate runs at most one per frame.
 * Most callback results reach the GUI through UniRx's MainThreadDispatcher. A login result of -1
 * switches the controller into key-entry mode (SettingAlphaKey), which changes what Register does
 * and silences later failure notices. SetupGame hands over from this menu camera to the player
 * camera, while Update slowly pans the menu camera between two targets.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class LoginController : Photon.MonoBehaviour
{
    public string RoomName = "TheWorld-A200";
    public GameObject PlayerCamera;
    public GameObject AlphaInformationWindow;
    /// <summary>
    /// Key typed into the alpha window through SetAlphaKey; Register checks it with
    /// netGod.isKeyValid only while SettingAlphaKey is true.
    /// </summary>
    private string AlphaKey = String.Empty;
    public bool Connecting;
    public bool IsGm;

    /// <summary>
    /// Slerp factor per second: at 60 fps, 0.0167 * 0.05 ≈ 0.00083 of the remaining angle per
    /// frame, so the pan is very slow.
    /// </summary>
    private float Speed = 0.05f;
    /// <summary>
    /// Set when a login answers -1; it turns Register into key submission and makes LoginUpdate
    /// reset AlphaKey instead of showing failure notices.
    /// </summary>
    private bool SettingAlphaKey;
    private bool RotateRight;
	public GameObject forwardLookAtObject;
	public GameObject backwardLookAtObject;

    /// <summary>
    /// Filled by Login and drained by LateUpdate.
    /// </summary>
    private Queue<Action> LoginActions = new Queue<Action>();

    void Start()
    {
        // Copies the last saved username into GOD.username and then into the login field.
        if (PlayerPrefs.GetString("Username") != null &&
            PlayerPrefs.GetString("Username") != string.Empty) {
            GOD.username = PlayerPrefs.GetString("Username");
        }
        if (!string.IsNullOrEmpty(GOD.username)) {
            GOD.guiHolder.LoginUsernameLabel.GetComponent<UIInput>().text = GOD.username;
        }
    }

    void Update()
    {
		PanBackAndForth ();
	}

	void LateUpdate()
	{
        // Only one action per frame, so two quick Login clicks run their logins on consecutive
        // frames.
        if (LoginActions.Count > 0) {
            var loginAction = LoginActions.Dequeue();
            loginAction();
        }
	}

    /// <summary>
    /// Either submits the alpha key, starts account creation, or rejects a default password,
    /// depending on SettingAlphaKey and the entered password.
    /// </summary>
    public void Register()
    {
        GOD.username = GOD.guiHolder.GetUsername();
        GOD.password = GOD.guiHolder.GetPassword();
        PlayerPrefs.SetString("Username", GOD.username);
        if (SettingAlphaKey) {
            GOD.guiHolder.ActivateConnectingWindow();
            // On a valid key the key is stored for the entered credentials, key mode ends and the
            // login labels replace the alpha window.
            if (netGod.isKeyValid(AlphaKey)) {
                SettingAlphaKey = false;
                netGod.updateKey(GOD.username, GOD.password, AlphaKey);  
                GOD.guiHolder.DeactivateConnectingWindow();
                GOD.guiHolder.EnableLoginLabels();
                GOD.guiHolder.DeactivateAlphaWindow();
            }
            else {
                GOD.guiHolder.DeactivateConnectingWindow();
                GOD.guiHolder.ActivateNotificationWindow("Key INVALID!");
            }
        }
        else if (GOD.password != string.Empty && GOD.password != "password" && GOD.password != "*******") {
            GOD.guiHolder.ActivateConnectingWindow();
            FinishRegistration();
        }
        else {
            GOD.guiHolder.DeactivateConnectingWindow();
            GOD.guiHolder.ActivateNotificationWindow("Please change the default password.");
        }

    }
    /// <summary>
    /// Logs in first; only a result of 0 leads to create followed by a second login, and any other
    /// result just closes the connecting window.
    /// </summary>
    public void FinishRegistration()
    {
        netGod.login(GOD.username, GOD.password, (s) => {
            if (s == 0) {
                // Engine and network work is posted to the dispatcher. Create first, then, once it
                // has answered, a login with the same credentials.
                MainThreadDispatcher.Post(() => netGod.create(GOD.username, GOD.password, () => MainThreadDispatcher.Post(() => netGod.login(GOD.username, GOD.password, (result) => {
                    // Both 1 and -1 are logged as success.
                    if (result == -1 |
                        result == 1) {
                        UnityEngine.Debug.Log("Success!");
                    }
                    else {
                        UnityEngine.Debug.Log("Failure!");
                    }

                    MainThreadDispatcher.Post(() => GOD.guiHolder.DeactivateConnectingWindow());
                }))));
            }
            else {
                MainThreadDispatcher.Post(() => GOD.guiHolder.DeactivateConnectingWindow());
            }
        });
    }

    /// <summary>
    /// Saves the username and defers the network login to the next LateUpdate; the connecting
    /// window stays up until a callback closes it.
    /// </summary>
    public void Login()
    {
        GOD.username = GOD.guiHolder.GetUsername();
        GOD.password = GOD.guiHolder.GetPassword();
        PlayerPrefs.SetString("Username", GOD.username);
        GOD.guiHolder.ActivateConnectingWindow();
        LoginActions.Enqueue(LoginUpdate);
    }
	private void LoginUpdate()
	{
        netGod.login(GOD.username, GOD.password, (loginResult) => {
            // Result 1 hands over to netController, -1 needs a key, 2 means unknown user, and any
            // other value is treated as bad credentials.
            if (loginResult == 1) {
                GOD.netController.Login();
            }
            //Key needed
            else if (loginResult == -1) {
                // GameObject and GUI changes go through the dispatcher, while the flag and key
                // fields are set directly in the callback.
                UniRx.MainThreadDispatcher.Post(() => AlphaInformationWindow.SetActive(true));
                SettingAlphaKey = true;
                UniRx.MainThreadDispatcher.Post(() => GOD.guiHolder.DeactivateConnectingWindow());
                AlphaKey = "00000000-0000-0000-0000-000000000000";
            }
            else if (loginResult == 2) {
                if (!SettingAlphaKey) {
                    UniRx.MainThreadDispatcher.Post(() => GOD.guiHolder.ActivateNotificationWindow("User does not exist."));
                }
                else {
                    AlphaKey = "00000000-0000-0000-0000-000000000000";
                }
            }
            else {
                if (!SettingAlphaKey) {
                    UniRx.MainThreadDispatcher.Post(() => GOD.guiHolder.ActivateNotificationWindow("Login failed, bad login credentials."));
                    UniRx.MainThreadDispatcher.Post(() => GOD.guiHolder.DeactivateConnectingWindow());
                }
                else {
                    AlphaKey = "00000000-0000-0000-0000-000000000000";
                }
            }
        });
        // The moderator check is skipped in key mode; its answer is stored in IsGm.
        if (!SettingAlphaKey) {
            netGod.isMod(GOD.username, GOD.password, (gm) => {
                IsGm = gm;
            });
        }
	}
    /// <summary>
    /// Enables every camera under PlayerCamera except those tagged minimap, adminCamera or
    /// oculusCamera, then switches off this object's menu camera and its effects.
    /// </summary>
    public void SetupGame()
    {
        PlayerCamera.SetActive(true);
        Camera[] cameras = PlayerCamera.GetComponentsInChildren<Camera>();
        foreach (Camera camera in cameras) {
            if (camera.tag != "minimap" && camera.tag != "adminCamera" && camera.tag != "oculusCamera") {
                camera.enabled = true;
            }
        }
        GOD.guiHolder.showChat = true;
        GOD.guiHolder.showHud = true;
        GetComponent<DepthOfField34>().enabled = false;
        GetComponent<AudioListener>().enabled = false;
        GetComponent<GUILayer>().enabled = false;
        GetComponent<GlowEffect>().enabled = false;
        GetComponent<Camera>().enabled = false;
        GOD.guiHolder.DeactivateLogin();
        // The orbit camera, frozen since its Awake, follows the mouse in the game view.
        ManualMouseOrbit.CursorOff();
    }
    public void Exit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Closes the info window shown after a -1 result and opens the key-entry window, hiding the
    /// login labels meanwhile.
    /// </summary>
    public void DisableAlphaWindow()
    {
        GOD.guiHolder.DisableLoginLabels();
        GOD.guiHolder.ActivateAlphaWindow();
        AlphaInformationWindow.SetActive(false);
    }

    public void SetAlphaKey(string key)
    {
        AlphaKey = key;
    }

	/// <summary>
	/// Slerps toward one target until the x euler angles are within 1 degree, then turns around;
	/// with current x 10 and forward x 12 the difference -2 keeps going, while at 11.2 the
	/// difference -0.8 flips RotateRight.
	/// </summary>
	public void PanBackAndForth()
	{
		if (forwardLookAtObject && backwardLookAtObject) {
			if (RotateRight) {
				transform.rotation = Quaternion.Slerp (transform.rotation, forwardLookAtObject.transform.rotation, Time.deltaTime * Speed);
				if (transform.rotation.eulerAngles.x - forwardLookAtObject.transform.rotation.eulerAngles.x >= -1f) {
					RotateRight = false;
				}
			} else {
				transform.rotation = Quaternion.Slerp (transform.rotation, backwardLookAtObject.transform.rotation, Time.deltaTime * Speed);
				if (transform.rotation.eulerAngles.x - backwardLookAtObject.transform.rotation.eulerAngles.x <= 1f) {
					RotateRight = true;
				}
			}
		}
	}
}
