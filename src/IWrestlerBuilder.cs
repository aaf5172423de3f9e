/*
 * Contract with two steps: Build from a CustomInfo, and Destroy to tear down.
 */
using UnityEngine;

public interface IWrestlerBuilder
{
    void Build(CustomInfo info);

    void Destroy();

}
