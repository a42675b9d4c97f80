/*
 * Rearranges the HUD when no ads are shown. When the full app is owned, Start shifts three camera
 * anchors and hides both banner placeholders. adManager calls Start again after a purchase. On its
 * ad path, adManager calls DisableTopAds when no top banner loaded and always calls
 * DisableBottomAds.
 */
using UnityEngine;
using System.Net.Sockets;
using GoogleMobileAds.Api;
using GooglePlayGames;


public class StartWithNoAds : MonoBehaviour {

    /// <summary>
    /// Set in Awake; adManager reaches this instance through it, so it must be set before those
    /// calls arrive.
    /// </summary>
    public static StartWithNoAds use = null;

    public tk2dCameraAnchor middleTop;
    public tk2dCameraAnchor topLeft;
    public tk2dCameraAnchor topRight;

	public GameObject topBanner;
	public GameObject bottomBanner;

    void Awake()
    {
        use = this;
    }

    // Use this for initialization
    public void Start () {
	    // is full_app purchased?
        if (PlayerPrefs.HasKey("fullApp") || adManager.use.fullApp == adManager.adStatus.Succeed)
	    {
            middleTop.AnchorOffsetPixels = new Vector2(-40, 0);
            topLeft.AnchorOffsetPixels = new Vector2(15, -20);
            topRight.AnchorOffsetPixels = new Vector2(-45, -65);

			topBanner.SetActive (false);
			bottomBanner.SetActive (false);
	    }

	}

	/// <summary>
	/// Applies the same anchor offsets as Start but leaves the bottom placeholder alone.
	/// </summary>
	public void DisableTopAds(){
		middleTop.AnchorOffsetPixels = new Vector2(-40, 0);
		topLeft.AnchorOffsetPixels = new Vector2(15, -20);
		topRight.AnchorOffsetPixels = new Vector2(-45, -65);

		topBanner.SetActive(false);
	}

	public void DisableBottomAds(){
		bottomBanner.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	}
}
