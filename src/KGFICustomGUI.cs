/*
 * Contract for a GUI panel supplying a name, a header name and an icon, and rendering itself.
 */
using UnityEngine;

public interface KGFICustomGUI
{
	string GetName();

    string GetHeaderName();

    Texture2D GetIcon();

    void Render();
}
