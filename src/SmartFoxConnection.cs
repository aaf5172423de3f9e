using UnityEngine;
using Sfs2X;


// This class will be used by all scenes in order to access the same SmartFox instance,
// accessible via the public static Connection property

public class SmartFoxConnection : MonoBehaviour
{		
	/// <summary>
	/// A single hidden GameObject hosts the component, so the SmartFox instance lives in static
	/// state and is shared across scenes.
	/// </summary>
	private static SmartFoxConnection mInstance = null;
    private static SmartFox smartFox;
	
	public static SmartFox Connection
	{
        get
        {
            // Either accessor creates the host object on first use, so OnApplicationQuit is
            // guaranteed to run and disconnect.
            if (mInstance == null)
                mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;

            return smartFox;
        }

        set
        {
            if (mInstance == null)
                mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;

            smartFox = value;
        }
	}
	
	/// <summary>
	/// True only after a SmartFox instance has been assigned.
	/// </summary>
	public static bool IsInitialized
	{
		get { return (smartFox != null);}
	}
	
	void OnApplicationQuit()
	{
		// Only disconnects when a connection is currently open.
		if (smartFox != null && smartFox.IsConnected)
			smartFox.Disconnect();
	}
}
