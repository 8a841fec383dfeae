/*
 * Editor helper on a GameObject: the Validate context-menu entry checks that every name in
 * typeList resolves through Type.GetType, logging an error for each unresolved name and then a
 * summary line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesLoadValidator : MonoBehaviour
{
    public List<string> typeList;

    [ContextMenu("Validate")]
    public void TypeValidate()
    {
        for (int i = 0; i < typeList.Count; i++)
        {
            var typeName = typeList[i];
            // Type.GetType finds types outside the calling assembly and mscorlib only by
            // assembly-qualified name.
            if (Type.GetType(typeName) == null)
            {
            Debug.LogError("The type is not valid, please check. typeName: " + typeName);
            }        
        }

        Debug.Log("[ResourcesLoadConfig Validate] ResourcesLoad ConfigData Validated");
    }
}
