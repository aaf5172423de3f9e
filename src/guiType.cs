/// <summary>
/// The IMGUI control a GUIPiece draws.
/// </summary>
public enum guiType
{
    isButton,
    isLabel,
    isTextField,
    isPasswordField
}
