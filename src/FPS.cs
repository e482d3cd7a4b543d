/*
 * Counts frames in roughly one-second windows and, when debug drawing is on, shows the last count
 * over a one-pixel black shadow, green at 30 or more, orange above 20, red otherwise.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	
	private float timeA;
	public int fps;
	public int lastFPS;
	public GUIStyle textStyle;

	// Use this for initialization
	
	void Start ()
	{
		timeA = Time.time;

		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if(Time.time - timeA <= 1)
		{
			fps++;
		}
		else
		{
			// The +1 counts the frame that closed the window.
			lastFPS = fps+1;
			timeA = Time.time;
			fps = 0;
		}
	
	}
	
	void OnGUI()
	{
		if ( Global.debugDrawing )
		{
			textStyle.normal.textColor = Color.black;
			GUI.Label(new Rect(6, 6, 80, 30), "FPS: "+lastFPS, textStyle);
			if(lastFPS >= 30)
			{
				textStyle.normal.textColor = Color.green;
			}
			else if(lastFPS > 20)
			{
				textStyle.normal.textColor = new Color32(255,160,0,255);
			}
			else
			{
				textStyle.normal.textColor = new Color32(255,64,64,255);
			}
			GUI.Label(new Rect(5, 5, 80, 30), "FPS: "+lastFPS, textStyle);
		}
	}
}
