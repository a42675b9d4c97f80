/*
 * Falling stone on the logo screen. Init picks a random speed, sprite frame and start point.
 * Update moves the stone down along its own up axis each frame, and leaving the trigger named
 * Floor restarts it from the top. The A, E and D keys re-init the stone, break the sprite into
 * pieces, and print the pieces.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class logoStone : MonoBehaviour
{

    public float minSpeed;
    public float maxSpeed;
    public int minParts;
    public int maxParts;
    public float explodeForce;

    float speed;
    tk2dSprite stoneSprite;
    List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();

    // Use this for initialization
    void Start()
    {
        stoneSprite = GetComponent<tk2dSprite>();
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Init();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            print("exploding");
            // Integer Random.Range excludes its upper bound, hence the +1: with minParts 2 and
            // maxParts 4, the stone breaks into 2, 3 or 4 pieces.
            SpriteSlicer2D.ExplodeSprite(this.gameObject, Random.Range(minParts, maxParts + 1), explodeForce, false, ref m_SlicedSpriteInfo);
            print(m_SlicedSpriteInfo.Count);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            print("children info");
            if (m_SlicedSpriteInfo.Count > 0)
            {
                foreach (SpriteSlicer2DSliceInfo element in m_SlicedSpriteInfo)
                {
                    print(element.SlicedObject.name);
                    foreach (GameObject go in element.ChildObjects)
                    {
                        print(go.name);
                    }
                }
            }
        }

        // Scaled by frame time, so speed is in units per second.
        transform.position += (-transform.up * Time.deltaTime * speed);
    }

    void Init()
    {
        speed = Random.Range(minSpeed, maxSpeed);
        // Frame index from 0 to 50, since the upper bound 51 is excluded.
        stoneSprite.SetSprite(Random.Range(0, 51));
        transform.position = new Vector2(Random.Range(50f, 600f), 1000);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Floor")
            Init();
    }
}
