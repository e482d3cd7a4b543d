/*
 * Clicking selects the tool matching this object's name, then plays the tool sound.
 */
using UnityEngine;

public class ToolButton : MonoBehaviour {

    public GameObject glowSprite;

	public void OnClick ()
    {
        ToolManager.sInst.ToolSelect(name);
        ToolManager.sInst.PlayToolSound();
	}
	
}
