/*
 * Per-page controller driven by NavigationManager. It activates or deactivates its GameObject and
 * calls Load on the textures registered through RegisterTexture. It toggles its buttons by
 * enabling or disabling their BoxColliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageManager : MonoBehaviour {

    UIButton[] buttons;
    List<TextureManager> textures = new List<TextureManager>();

	// Use this for initialization
	void Start () {
        // Collected once in Start, so buttons added later are not included, and EnableButtons
        // relies on Start having run.
        buttons = GetComponentsInChildren<UIButton>();

        foreach (UIButton but in buttons)
        {
            // Hover, pressed and disabled colours all equal the default, so buttons look the same
            // in every state, including while disabled.
            but.hover = but.defaultColor;
            but.pressed = but.defaultColor;
            but.disabledColor = but.defaultColor;
        }
	}

	public void ShowPage(bool show)
	{
        foreach (TextureManager tm in textures)
        {
            // Every registered texture gets Load(show) before the object's active state changes.
            tm.Load(show);
        }
        
		gameObject.SetActive(show);

        if (show)
        {
            if (Global.debugMode) UnityEngine.Debug.DebugBreak();
            Global.DebugLog("Shown page: " + this.name);
        }
        else
        {
            Global.DebugLog("....Hid page: " + this.name);
        }
		if (!show){
			EnableButtons(false);
        }
	}
    
    public void EnableButtons(bool enable)
    {
        Global.DebugLog("EnableButtons: " + this.name + " = " + enable);
        foreach (UIButton but in buttons)
        {
            // Turning off the collider stops touches reaching the button without changing how it
            // looks.
            but.GetComponent<BoxCollider>().enabled = enable;
        }
    }

    public void RegisterTexture(TextureManager tm)
    {
        textures.Add(tm);
    }
}
