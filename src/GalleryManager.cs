/*
 * Holds the last saved screenshot and shows it, sizing the image widget to the texture's aspect
 * ratio.
 */
using UnityEngine;

public class GalleryManager : MonoBehaviour
{
	public UITexture mainImage;
	
	public static GalleryManager sInst;

	public Texture2D currentImage;
	
	void Awake() {
		Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst );
		sInst = this;
	}
	
	void Update () {
	}


	public void InitPage()
	{
		mainImage.mainTexture = currentImage;
		// E.g. 1080x1536 at height 800 gives width 562.
		mainImage.width = (int)((float)currentImage.width/ currentImage.height * mainImage.height);
		mainImage.UpdateAnchors();
	}
}
