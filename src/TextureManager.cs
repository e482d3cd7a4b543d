/*
 * Loads a named texture from Resources onto this object's UITexture or, when there is none, its
 * Renderer material, and puts GameManager's blank texture back when hidden so the asset can be
 * unloaded. With localize set, the current language extension is appended to the asset name. After
 * each load the width is recomputed from the texture's aspect ratio. In Awake the component
 * registers itself with pageManager, if one is assigned.
 */
using UnityEngine;

public class TextureManager : MonoBehaviour {

    public string assetName;
    public bool localize = false;
    public bool keepAlways = false;
    public PageManager pageManager;

    UITexture UITex;

	// Use this for initialization
	void Awake ()
    {
        UITex =  GetComponent<UITexture>();
        if (pageManager)
            pageManager.RegisterTexture(this);
	}

    /// <summary>
    /// Starts blank, so nothing is loaded until Load(true).
    /// </summary>
    void Start()
    {
        if (UITex)
            UITex.mainTexture = GameManager.sInst.blankTexture;
        else
            GetComponent<Renderer>().material.mainTexture = GameManager.sInst.blankTexture;
    }

    /// <summary>
    /// Keeps the height and derives the width: a 1024x512 texture on a widget 300 high gives width
    /// 600. Anchors are then refreshed so anchored widgets follow the new width.
    /// </summary>
    public void FixAspectRatio()
    {
        if (UITex)
        {
            UITex.width = (int)(UITex.height * ((float)UITex.mainTexture.width / UITex.mainTexture.height));
            Global.DebugLog("Size: " + UITex.mainTexture.width + " x " + UITex.mainTexture.height + "  hgt: " + UITex.height + " calc width: " + UITex.width);

            UITex.UpdateAnchors();
        }
        else
        {
            Vector3 scale = transform.localScale;
            Global.Assert(GetComponent<Renderer>().material.mainTexture != null, "Failed to find a texture on: " + name);
            // The result is truncated to a whole number: scale.y 2 with a 1024x768 texture gives
            // 2.67, stored as 2.
            scale.x =(int)(scale.y * ((float)GetComponent<Renderer>().material.mainTexture.width / GetComponent<Renderer>().material.mainTexture.height));
            transform.localScale = scale;
        }
    }

    public void Load(bool show)
    {
        string ext = localize ? GameManager.sInst.languageExtension : string.Empty;

        if (UITex)
        {
            // Loads only when the slot is empty or blank, so repeated Load(true) calls neither
            // reload nor replace a loaded texture.
            if (UITex.mainTexture == null || UITex.mainTexture == GameManager.sInst.blankTexture)
            {
                if (show)
                {
                    Debug.Log("Loading UI Texture: " + assetName + ext);
                    Debug.Log("ext: " + ext);

                    UITex.mainTexture = Resources.Load(assetName + ext) as Texture;
                    Global.Assert(UITex.mainTexture != null, "Failed to load texture (" + assetName + ") to: " + name);

                    FixAspectRatio();
                }
            }

            // Unloads only a real texture, only when hiding, and never when keepAlways is set.
            if (UITex.mainTexture != null && UITex.mainTexture != GameManager.sInst.blankTexture && !show && !keepAlways)
            {
                Debug.Log("Unloading texture ");

                Resources.UnloadAsset(UITex.mainTexture);
                UITex.mainTexture = GameManager.sInst.blankTexture;
            }
        }
        else
        {
            if (GetComponent<Renderer>().material.mainTexture == null || GetComponent<Renderer>().material.mainTexture == GameManager.sInst.blankTexture)
            {
                if (show)
                {
                    Global.DebugLog("Loading: " + assetName);
                    GetComponent<Renderer>().material.mainTexture = Resources.Load(assetName + ext) as Texture;
                    Global.Assert(GetComponent<Renderer>().material.mainTexture != null, "Failed to load texture (" + assetName + ") to: " + name);

                    FixAspectRatio();
                }
            }

            if (GetComponent<Renderer>().material.mainTexture != null && GetComponent<Renderer>().material.mainTexture != GameManager.sInst.blankTexture && !show && !keepAlways)
            {
                Resources.UnloadAsset(GetComponent<Renderer>().material.mainTexture);
                GetComponent<Renderer>().material.mainTexture = GameManager.sInst.blankTexture;
            }
        }        
    }
}
