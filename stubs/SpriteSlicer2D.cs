// Stand-in for the SpriteSlicer2D plug-in: explodes a sprite into new part objects.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSlicer2DSliceInfo
{
    public GameObject SlicedObject;
    public List<GameObject> ChildObjects = new List<GameObject>();
}

public static class SpriteSlicer2D
{
    public static void ExplodeSprite(GameObject sprite, int parts, float force, bool destroySource, ref List<SpriteSlicer2DSliceInfo> slicedSprites)
    {
        SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo { SlicedObject = sprite };
        for (int i = 0; i < parts; i++)
        {
            GameObject part = new GameObject(sprite.name + " part " + i);
            double angle = 2 * Math.PI * i / parts;
            part.transform.position = sprite.transform.position + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * force;
            part.AddComponent<tk2dSprite>().SetSprite(sprite.GetComponent<tk2dSprite>().spriteId);
            info.ChildObjects.Add(part);
        }
        slicedSprites.Add(info);
        if (destroySource) UnityEngine.Object.Destroy(sprite);
    }
}
