// Stand-in for 2D Toolkit (tk2d*): sprites, text meshes, progress bar, camera anchors and UI items.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
    public Vector3 scale { get; set; } = new Vector3(1, 1, 1);
    public int spriteId;

    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

    public virtual Bounds GetBounds() { return new Bounds { size = new Vector3(64 * scale.x, 64 * scale.y, 0) }; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(120, 60);

    public override Bounds GetBounds() { return new Bounds { size = new Vector3(dimensions.x * scale.x, dimensions.y * scale.y, 0) }; }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = new Color(1, 1, 1, 1);
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Vector2 AnchorOffsetPixels;
}

/// <summary>A press inside the enabled BoxCollider of its object sends the click message to the target.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName;

    void Update()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (Input.GetMouseButtonDown(0) && box != null && box.enabled && box.Contains(Input.mousePosition) && sendMessageTarget != null)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
    }
}
