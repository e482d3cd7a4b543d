/*
 * Public hooks forwarding to the hair, tool and sound singletons: washing cleans the hair and
 * bubbles, and ShampooFinished unlocks input.
 */
using UnityEngine;

public class WashTrigger : MonoBehaviour {

    // Called by animation
    // Cleans all the hair
    public void WashTriggerAction ()
    {
        HairManager.sInst.CleanHair();
        ToolManager.sInst.CleanShampoo();
    }

    public void BubbleSoundTrigger()
    {
        // Plays BUBBLING_01, 02 or 03 at random.
        SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_BUBBLING_01, 3, true);
    }

    public void TowelSoundTrigger()
    {
        SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_TOWEL_DRY);
    }

    public void ShampooFinished()
    {
        ToolManager.sInst.ShampooFinished();
    }
}
