/*
 * Singleton that shows at most one tool sprite, indexed by eTools, with NUM_TOOLS meaning none is
 * shown. ShowTool hides the previous sprite first; if the requested slot is empty, nothing stays
 * visible and currentTool remains NUM_TOOLS.
 */
using UnityEngine;

public class ToolVisualiser : MonoBehaviour {

    public static ToolVisualiser sInst;

    public GameObject[] toolSprites;

    /// <summary>
    /// This starting value gives HideTool nothing to hide until a tool has been shown.
    /// </summary>
    ToolManager.eTools currentTool = ToolManager.eTools.NUM_TOOLS;

	void Awake ()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
	}
	
    void Start()
    {
        Init();
    }
    public void Init ()
    {
        HideAllTools();
	}

    public void HideAllTools()
    {
        foreach (var tool in toolSprites)
        {
            if (tool)
                tool.SetActive(false);
        }
    }

    public void ShowTool(ToolManager.eTools tool)
    {
        HideTool();

        if (toolSprites[(int)tool] != null)
        {
            currentTool = tool;
            toolSprites[(int)currentTool].SetActive(true);
        }
    }

    public void HideTool()
    {
        if (currentTool != ToolManager.eTools.NUM_TOOLS)
        {
            toolSprites[(int)currentTool].SetActive(false);
        }

        currentTool = ToolManager.eTools.NUM_TOOLS;
    }
}
