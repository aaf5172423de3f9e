/*
 * Draws a panel near the top-right of the screen for viewing and editing the public fields of the
 * motor and camera components on the same GameObject, using reflection. Awake caches the
 * components and their field lists once. Each OnGUI pass recomputes the layout, draws one row per
 * shown field, and writes the control values back into the components. While the left mouse button
 * is held inside the panel, the controller and camera are disabled so that clicks there do not
 * drive them.
 */
using UnityEngine;
using System.Reflection;

public class DemoGUI : MonoBehaviour
{
    public float MenuPositionX;         // set within code
    public float MenuPositionY = 10;
    /// <summary>
    /// OnGUI overwrites this on every pass, so a value set in the Inspector does not last.
    /// </summary>
    public float MenuWidth = 250;
    public float ContentToMenuOffset = 5;
    public float LabelWidth = 140;
    public float InputWidth = 80;
    public float InputSmallWidth = 25;
    /// <summary>
    /// This is the vertical spacing between rows. InputHeight is the height of each control, and
    /// rows start 20 px below MenuPositionY.
    /// </summary>
    public float InputOffset = 20;
    public float InnerInputOffset = 5;
    public float InputHeight = 21;

    /// <summary>
    /// These are the public fields of each component's runtime type, read once. Rows follow the
    /// order of these arrays.
    /// </summary>
    private FieldInfo[] _motorInputs;
    private FieldInfo[] _cameraInputs;

    private RPGController _rpgController;
    private RPGMotor _rpgMotor;
    private RPGCamera _rpgCamera;


    void Awake ()
    {
        _rpgController = GetComponent<RPGController>();
        _rpgMotor = GetComponent<RPGMotor>();
        _rpgCamera = GetComponent<RPGCamera>();

        _motorInputs = _rpgMotor.GetType().GetFields();
        _cameraInputs = _rpgCamera.GetType().GetFields();
    }


    void OnGUI ()
    {
        if (_rpgMotor == null || _rpgCamera == null)
            return;

        // set width and horizontal positions within code
        MenuWidth = 2*ContentToMenuOffset + LabelWidth + InnerInputOffset + InputWidth;
        // This leaves a 10 px right margin; on a 1920 px screen, X = 1920 - 235 - 10 = 1675.
        MenuPositionX = Screen.width - MenuWidth - 10;

        // The height is (field count - 2) rows of InputHeight; for example, 10 motor fields plus 6
        // camera fields give 14 * 21 = 294.
        Rect menuRect = new Rect(MenuPositionX, MenuPositionY, MenuWidth,
            (_motorInputs.Length + _cameraInputs.Length) * InputHeight - 2*InputHeight);

        GUI.Box(menuRect, "Variables");

        // Pass mouse/keyboard input to the camera or the player controller.
        if (menuRect.Contains(Event.current.mousePosition) && Input.GetMouseButton(0))
        {
            // The chained assignment sets both flags. The mouse position is in GUI space, the same
            // space as menuRect.
            _rpgController.enabled = _rpgCamera.enabled = false;
        }
        else
        {
            _rpgController.enabled = _rpgCamera.enabled = true;
        }


        for (int i = 0; i < _motorInputs.Length; i++)
        {
            GUI.Label(
                    new Rect(MenuPositionX+ContentToMenuOffset, MenuPositionY + 20 + i * InputOffset, LabelWidth, InputHeight),
                    _motorInputs[i].Name
                );

            // The box is refilled from the field on every pass, so text that fails to parse snaps
            // back to the stored value on the next pass.
            string input = GUI.TextField(
                    new Rect(MenuPositionX+ContentToMenuOffset+LabelWidth+InnerInputOffset, MenuPositionY + 20 + i * InputOffset,
                             InputWidth, InputHeight),
                    _motorInputs[i].GetValue(_rpgMotor).ToString()
                );

            // Parsing and writing happen on every pass, not just on edits. On a FormatException
            // the field keeps its old value.
            try
            {
                // Only int and float fields are set; others are shown but not edited.
                if (_motorInputs[i].GetValue(_rpgMotor) is int)
                    _motorInputs[i].SetValue(_rpgMotor, int.Parse(input));
                else if (_motorInputs[i].GetValue(_rpgMotor) is float)
                    _motorInputs[i].SetValue(_rpgMotor, float.Parse(input));
            }
            catch (System.FormatException) { }
        }

        // x counts the rows used by camera fields. It starts at -1 because it is incremented
        // before use, and the KeyCode branch takes it back. A field of any other unhandled type
        // still takes up an empty row.
        int x = -1;
        for (int i = 0; i < _cameraInputs.Length; i++)
        {
            x++;
            if (_cameraInputs[i].GetValue(_rpgCamera) is float)
            {
                GUI.Label(
                        new Rect(MenuPositionX+ContentToMenuOffset, MenuPositionY + 20 + (x + _motorInputs.Length) * InputOffset,
                                 LabelWidth, InputHeight),
                        _cameraInputs[i].Name
                    );

                string input = GUI.TextField(
                        new Rect(MenuPositionX+ContentToMenuOffset+LabelWidth+InnerInputOffset,
                                 MenuPositionY + 20 + (x + _motorInputs.Length) * InputOffset, InputWidth, InputHeight),
                        _cameraInputs[i].GetValue(_rpgCamera).ToString()
                    );

                try { _cameraInputs[i].SetValue(_rpgCamera, float.Parse(input)); }
                catch (System.FormatException) { }
            }
            else if (_cameraInputs[i].GetValue(_rpgCamera) is bool)
            {
                GUI.Label(
                        new Rect(MenuPositionX+ContentToMenuOffset, MenuPositionY + 20 + (x + _motorInputs.Length) * InputOffset,
                                 LabelWidth, InputHeight),
                        _cameraInputs[i].Name
                    );

                bool toggle = GUI.Toggle(
                        new Rect(MenuPositionX+ContentToMenuOffset+LabelWidth+InnerInputOffset, MenuPositionY + 20 +
                                 (x + _motorInputs.Length) * InputOffset, InputWidth, InputHeight),
                        bool.Parse(_cameraInputs[i].GetValue(_rpgCamera).ToString()),
                        string.Empty
                    );

                // The value is written back on every pass, even when it is unchanged.
                _cameraInputs[i].SetValue(_rpgCamera, toggle);
            }
            else if (_cameraInputs[i].GetValue(_rpgCamera) is Vector3)
            {
                GUI.Label(
                        new Rect(MenuPositionX+ContentToMenuOffset, MenuPositionY + 20 + (x + _motorInputs.Length) * InputOffset,
                                 LabelWidth, InputHeight),
                        _cameraInputs[i].Name
                    );

                Vector3 vect = (Vector3)_cameraInputs[i].GetValue(_rpgCamera);
                float[] vect3 = new float[3] {vect.x, vect.y, vect.z};
                string[] inputs = new string[3];

                for (int y = 0; y < 3; y++)
                {
                    inputs[y] = GUI.TextField(
                        new Rect(
                            MenuPositionX+ContentToMenuOffset+LabelWidth+InnerInputOffset + y * (InputSmallWidth + InnerInputOffset * 0.5f),
                            MenuPositionY + 20 + (x + _motorInputs.Length) * InputOffset,
                            InputSmallWidth, InputHeight
                        ),
                        string.Format("{0:0.0}", vect3[y])
                    );
                }

                try
                {
                    // If any one of the three boxes fails to parse, none of the components is
                    // written.
                    _cameraInputs[i].SetValue(_rpgCamera, new Vector3(
                            float.Parse(inputs[0]),
                            float.Parse(inputs[1]),
                            float.Parse(inputs[2])
                        ));
                }
                catch (System.FormatException) { }
            }
            else if (_cameraInputs[i].GetValue(_rpgCamera) is KeyCode)
            {
                // Key settings are not shown; keep the row index unchanged.
                x--;
            }
        }
    }
}
