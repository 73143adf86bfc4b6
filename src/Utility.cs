/*
 * Scene-hierarchy helpers for finding a descendant by name and for toggling direct children.
 */
using UnityEngine;

public class Utility {
    public static Transform FindInChildren(Transform parentTrans, string name)
    {
        if (parentTrans == null) return null;

        // Depth-first search: each child is checked, then its subtree, before the next sibling, so
        // the first match in that order wins. The parent itself is never matched.
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform child = parentTrans.GetChild(i);

            if (child.gameObject.name.Equals(name))
            {
                return child;
            }
            else
            {
                Transform targetTransform = FindInChildren(child, name);
                if (targetTransform != null)
                    return targetTransform;
            }
        }
        return null;
    }

    public static void SetChildrenActive(GameObject obj, bool active)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            // Activation applies to every direct child, but deactivation skips children without a
            // UIPanel component.
            if ((!active) && (child.GetComponent<UIPanel>() == null)) continue;
            child.SetActive(active);
        }
    }
}
