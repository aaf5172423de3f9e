/*
 * Contract for a map icon, made mostly of getters for its category, color, arrow texture,
 * transform, scale, depth, tooltip and visibility flags. Only the tooltip and blinking flags have
 * setters, so every other property can be changed only by the implementer.
 */
using UnityEngine;

public interface KGFIMapIcon
{
    string GetCategory();

    Color GetColor();

	Texture2D GetTextureArrow();

    bool GetRotate();

    bool GetIsVisible();

    bool GetIsArrowVisible();

    Transform GetTransform();

    string GetGameObjectName();

    GameObject GetRepresentation();

    bool GetShowToolTip();

    void SetShowToolTip(bool theShowTooltip);

    string GetToolTipText();

    float GetIconScale();

    bool GetIsBlinking();

    int GetDepth();

    void SetIsBlinking(bool theActivate);
}
