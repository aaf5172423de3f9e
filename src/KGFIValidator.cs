/*
 * Contract whose single method returns its findings as a KGFMessageList.
 */
using UnityEngine;

public interface KGFIValidator
{
    KGFMessageList Validate();
}
