/*
 * Singleton that owns the current barber tool. Each frame, while input is held on the barber page,
 * a ray from the 3D camera through the press position is cast at layer 9; a hit moves the tool
 * collider there and activates the tool, while a miss or a release disables it. Tuft.Comb reads
 * the drag vector kept here, and ApplyTool maps the current tool onto Tuft and Folicle operations,
 * refusing while lockInput is set. Tools are chosen by button name in ToolSelect, and shampoo
 * locks input until ShampooFinished, which WashTrigger forwards.
 */
using UnityEngine;

public class ToolManager : MonoBehaviour
{
    public enum eTools
    {
        ET_CLIPPERS = 0,
        ET_SCISSORS,
        ET_COMB,
        ET_GROWER,
        ET_SHAMPOO,
        ET_COLOUR,
        NUM_TOOLS
    }

    public static ToolManager sInst;

    public GameObject toolColliderObj;
    public CircleCollider2D toolCollider;
    public InputManager inp;

    public Vector3 lastDragDir = new Vector3();
    public Vector3 lastDragPos;

    // Tool Sprites
    // 0: Clippers
    // 1: Scissors
    // 2: Comb
    // 3: Grower
    // 4: Shampoo
    public GameObject[] toolSprites;

    public ParticleSystem selectedFX;

    // Dye stuff
    public Color[] dyeColours;
    public Color dyeColour;

    // Shampoo
    public GameObject shampooFrame;
    public Animator shampooAnim;
    public ParticleSystem shampooFX;

    // Colour Spray
    public ParticleSystem puffFX;

    
    /// <summary>
    /// Both arrays are indexed by eTools, so they need an entry for each tool that can become
    /// active.
    /// </summary>
    public float[] toolApplyRate;
    public float[] toolRadius;
    public eTools currentTool;

    public Transform barbersFloor;

    // Clipping
    public float flowRate = 0;
    /// <summary>
    /// Emission lost per second; at 200, the cut effect falls from a flowFXMax of 200 to nothing in
    /// one second.
    /// </summary>
    public float dropoffFXRate = 200;
    public float flowFXMax = 200;
    public ParticleSystem tuftCutFX;

	void Awake ()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
	}

    void Start()
    {
        inp = InputManager.sInst;

        selectedFX.GetComponent<Renderer>().material.renderQueue = 3006;

        // Set each sprite to tint
        int offset = (int)eTools.ET_COLOUR;
        // The tool sprites follow eTools, so the dye buttons start at toolSprites[5], ET_COLOUR's
        // index, and dyeColours[i] tints toolSprites[i+5]. Every button state gets the same
        // colour, so the tint stays fixed on hover and press.
        for (int i = 0; i < dyeColours.Length; i++)
        {
            toolSprites[i + offset].GetComponent<UISprite>().color = dyeColours[i];
            toolSprites[i + offset].GetComponent<UIButton>().defaultColor = dyeColours[i];
            toolSprites[i + offset].GetComponent<UIButton>().pressed = dyeColours[i];
            toolSprites[i + offset].GetComponent<UIButton>().hover = dyeColours[i];
            toolSprites[i + offset].GetComponent<UIButton>().disabledColor = dyeColours[i];
        }
        Init();
	}

	void Init ()
    {	
        // Scissors is the starting tool; selecting it also sets the button highlight and plays the
        // select sound.
        ToolSelect("Scissors");
        puffFX.enableEmission = false;
	}
	
	void Update ()
    {
        if (inp.keyHeld && NavigationManager.sInst.currentPage == NavigationManager.ePages.EP_BARBER)
        {
            RaycastHit hit;
            Ray ray = CameraManager.sInst.camera3D.ScreenPointToRay(inp.downPosition);
  
            // The mask 1 << 9 limits hits to layer 9.
            if (Physics.Raycast(ray, out hit, 100000, 1 << 9))
            {
                toolColliderObj.transform.position = hit.point;
                ToolActive();
            }
            else
            {
                DisableTool();
            }
        }
        else
        {
            DisableTool();
        }

        // Reduce cut fx
        flowRate -= Time.deltaTime * dropoffFXRate;
        if (flowRate < 0)
            flowRate = 0;
        // Decay runs every frame whatever the input, so the effect fades out once SetCutRate stops
        // being called.
        tuftCutFX.emissionRate = flowRate;

        // Calc drag vel
        if (inp.keyHeld)
        {
            // At 60 fps the factor deltaTime*60 is 1, so this is the movement since the last
            // frame; at 30 fps it is doubled. ToolActive resets lastDragPos when a press begins,
            // so the first frame of a press yields zero.
            lastDragDir = toolColliderObj.transform.position - lastDragPos;
            lastDragDir *= Time.deltaTime * 60;
            lastDragPos = toolColliderObj.transform.position;
        }
    }

    public void SetCutColour(Color col)
    {
        tuftCutFX.startColor = col;
    }

    void DisableTool()
    {
        // Returns when already off, so CancelTool and HideTool run once per release rather than on
        // every idle frame.
        if (!toolCollider.enabled)
            return;

        toolCollider.enabled = false;

        CancelTool();
        ToolVisualiser.sInst.HideTool();
    }

    public bool ApplyTool(Tuft t)
    {
        if (GameManager.sInst.lockInput)
        {
            return false;
        }

        // Clippers and scissors differ only in the flag passed to ChopHair. Shampoo falls to the
        // default and logs an error, and a null tuft returns false.
        if (t)
        {
            switch (currentTool)
            {
                case eTools.ET_CLIPPERS:
                    return t.parentFolicle.ChopHair(t.index, true);
                case eTools.ET_SCISSORS:
                    return t.parentFolicle.ChopHair(t.index, false);
                case eTools.ET_COMB:
                    return t.parentFolicle.CombHair(t.index);
                case eTools.ET_GROWER:
                    return t.parentFolicle.GrowHair();
                case eTools.ET_COLOUR:
                    t.ApplyColour(dyeColour);
                    return true;
                default:
                    Global.DebugLogError("Unhandled tool: " + currentTool);
                    break;
            }
        }

        return false;
    }

    public void ToolActive ()
    {
        // Setup runs only on the first frame of a press: radius from toolRadius, drag tracking
        // reset, sprite shown, and the hairspray sound started once.
        if (!toolCollider.enabled)
        {
            toolCollider.radius = toolRadius[(int)currentTool];
            toolCollider.enabled = true;

            lastDragDir = Vector3.zero;
            lastDragPos = toolColliderObj.transform.position;
            ToolVisualiser.sInst.ShowTool(currentTool);

            puffFX.gameObject.SetActive(true);
            switch (currentTool)
            {
                case eTools.ET_COLOUR:
                    SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_HAIRSPRAY);
                    break;
            }

        }

        //Always
        switch (currentTool)
        {
            // Emission is switched on for every held frame; CancelTool turns it off on release.
            case eTools.ET_COLOUR:
                puffFX.enableEmission = true;
                puffFX.startColor = dyeColour;
                break;
        }
    }

    public bool ApplyTool(Folicle f)
    {
        if (GameManager.sInst.lockInput)
            return false;

        // Only the grower acts on a whole folicle; every other tool returns false.
        switch (currentTool)
        {
            case eTools.ET_GROWER:
                return f.GrowHair();
        }

        return false;
    }

    public void CancelTool()
    {
        // Runs from DisableTool while currentTool still names the tool being stopped, so the spray
        // effect and its sound end.
        switch (currentTool)
        {
            case eTools.ET_COLOUR:
                puffFX.enableEmission = false;
                SoundManager.sInst.StopSound(SoundManager.eSfx.SFX_HAIRSPRAY);
                break;
        }
    }
    public void StopToolSounds()
    {
        CancelAllToolSounds();
    }

    public void PlayToolSound()
    {
        // Stopping first means that picking any tool silences the clippers idle sound, which only
        // the clippers start again.
        CancelAllToolSounds();

        // Play correct sound for current tool
        switch (currentTool)
        {
            case eTools.ET_CLIPPERS:
                SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_CLIPPERS_IDLE);
                break;
        }
    }

    public void ToolSelect (string name)
    {
        Global.DebugLog("ToolSelect: " + name);
        // Disabling before currentTool changes lets CancelTool stop the old tool's effects.
        DisableTool();

        // Update current tool
        switch (name)
        {
            // Names must match the button objects; an unknown name keeps the current tool but
            // still updates the highlight. Colour0 to Colour7 need at least eight dyeColours.
            case "Clippers":
                currentTool = eTools.ET_CLIPPERS;
                break;
            case "Scissors":
                currentTool = eTools.ET_SCISSORS;
                break;
            case "Comb":
                currentTool = eTools.ET_COMB;
                break;
            case "Grower":
                currentTool = eTools.ET_GROWER;
                break;
            case "Shampoo":
                currentTool = eTools.ET_SHAMPOO;
                ApplyShampoo();
                break;

            case "Colour0":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[0];
                break;
            case "Colour1":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[1];
                break;
            case "Colour2":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[2];
                break;
            case "Colour3":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[3];
                break;
            case "Colour4":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[4];
                break;
            case "Colour5":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[5];
                break;
            case "Colour6":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[6];
                break;
            case "Colour7":
                currentTool = eTools.ET_COLOUR;
                dyeColour = dyeColours[7];
                break;
        }

        // Visual Updates
        foreach (var spr in toolSprites)
        {
            // The matching button gets selectedFX, placed one unit lower in z than the button, and
            // its glow; every other button loses its glow.
            if (spr.name == name)
            {
                selectedFX.transform.parent = spr.transform;
                selectedFX.transform.position = new Vector3(spr.transform.position.x, spr.transform.position.y, spr.transform.position.z - 1);
                spr.GetComponent<ToolButton>().glowSprite.SetActive(true);
            }
            else
            {                
                spr.GetComponent<ToolButton>().glowSprite.SetActive(false);
            }
        }

        SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_TOOL_SEELCT);
    }

    public void SetCutRate(float cutRate)
    {
        // Scaled by frame time and capped at flowFXMax: cutRate 600 at 60 fps adds 10 per call.
        flowRate += cutRate * Time.deltaTime;
        if (flowRate > flowFXMax)
            flowRate = flowFXMax;
    }

    public float GetCurrentApplyRate()
    {
        return toolApplyRate[(int)currentTool];
    }

    void ApplyShampoo()
    {
        // Input stays locked, so ApplyTool refuses everything, until ShampooFinished clears it.
        GameManager.sInst.lockInput = true;
        shampooFrame.SetActive(true);
        shampooAnim.Play("BubbleSquirt");
    }

    public void CleanShampoo()
    {
        // Called from WashTrigger.WashTriggerAction to remove the bubble particles.
        shampooFX.Clear();
    }

    public void ShampooFinished()
    {
        shampooFrame.SetActive(false);
        GameManager.sInst.lockInput = false;
    }


    /// <summary>
    /// Only the clippers idle sound is stopped.
    /// </summary>
    void CancelAllToolSounds()
    {
        SoundManager.sInst.StopSound(SoundManager.eSfx.SFX_CLIPPERS_IDLE);
    }

    void OnGUI()
    {
    }

}
