using UnityEngine;

public class HairTool : MonoBehaviour {


    float lastApplyTime = 0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Applies the current tool to whatever tuft or folicle the trigger overlaps. It is
    /// rate-limited by the tool's apply rate on unscaled time, so Time.timeScale does not affect
    /// it.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        // Any collider touching this tool must have a parent. A tuft on the parent takes priority
        // over a folicle on the collider itself.
        Tuft tuft = other.transform.parent.GetComponent<Tuft>();
        Folicle folicle = other.transform.GetComponent<Folicle>();
        
        // Check the time is correct
        if (lastApplyTime + ToolManager.sInst.GetCurrentApplyRate() <= Time.unscaledTime)
        {
            // affect the tuft
            if (tuft != null)
            {
                // A failed apply leaves lastApplyTime alone, so the next frame may try again
                // straight away.
                if (ToolManager.sInst.ApplyTool(tuft))
                {
                    // Last apply time only updated if applied
                    lastApplyTime = Time.unscaledTime;
                    ApplySound();
                }
            }
            // affect the folicle
            else if (folicle != null)
            {
                if (ToolManager.sInst.ApplyTool(folicle))
                {
                    // Last apply time only updated if applied
                    lastApplyTime = Time.unscaledTime;
                    ApplySound();
                }
            }
        }
    }

    /// <summary>
    /// Plays the sound for the current tool. Tools not listed here play none.
    /// </summary>
    void ApplySound()
    {
        switch (ToolManager.sInst.currentTool)
        {
            case ToolManager.eTools.ET_GROWER:
                // apply sfx
                SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_GROWER_01, 3, true);
                break;
            case ToolManager.eTools.ET_SCISSORS:
                // apply sfx
                SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_SCISSORS_SNIP_01, 3, false);
                break;
            case ToolManager.eTools.ET_CLIPPERS:
                // apply sfx
                SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_CLIP_01, 4, true);
                break;
            case ToolManager.eTools.ET_COMB:
                // apply sfx
                SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_COMBING_01, 3, false);
                break;
        }
    }
}
