/*
 * Contract exposing an object's tags as an array of strings to callers.
 */
using UnityEngine;

public interface KGFITaggable
{
    string[] GetTags();
}
