/*
 * Contract for a control that renders itself and reports its name and visibility.
 */
using UnityEngine;

public interface KGFIControl
{
    void Render();

    string GetName();

    bool IsVisible();

}
