/*
 * Shows one GameObject from meshes at a time. Start deactivates every active entry and activates
 * the one at enabledIndex, and SetEnabled swaps the previously enabled entry for a new one.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable()]
public class GameObjectSwitcher : MonoBehaviour
{
    public GameObject[] meshes;
    
    public int enabledIndex = 0;
    
    public void Start()
    {
        DisableAllMeshes();
        Utils.SetActiveChecked(meshes[RuntimeServices.NormalizeArrayIndex(meshes, enabledIndex)].transform, true);
    }
    
    public void SetEnabled(int index)
    {
        if (index > meshes.Length - 1) {
            throw new Exception("Index is too high!");
        }
        Utils.SetActiveChecked(meshes[RuntimeServices.NormalizeArrayIndex(meshes, enabledIndex)].transform, false);
        Utils.SetActiveChecked(meshes[RuntimeServices.NormalizeArrayIndex(meshes, index)].transform, true);
        // enabledIndex is updated only after the swap, because the line that deactivates the old
        // object reads it.
        enabledIndex = index;
    }
    
    private void DisableAllMeshes()
    {
        foreach (GameObject obj in meshes) {
            if (obj && obj.active) {
                Utils.SetActiveChecked(obj.transform, false);
            }
        }
    }
    
    public GameObject GetEnabledGameObject()
    {
        return meshes[RuntimeServices.NormalizeArrayIndex(meshes, enabledIndex)];
    }
    
    public void Main()
    {
    }
}
