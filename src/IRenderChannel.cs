/*
 * Internal contract whose single method produces a Texture each time it is called.
 */
using UnityEngine;

internal interface IRenderChannel
{
    Texture Render();
}
