using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// Both cameras stay off from Awake until EnableCameras is called.
/// </summary>
public class CameraManager : MonoBehaviour {

	public static CameraManager sInst;

	//for camera control. 
	public Camera camera3D;
	public Camera cameraNGUI;

	void Awake()
	{
		Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst );
		sInst = this;
		
		//turn these off initially. Still initialized, so will recieve Awake(), Update() calls. 
		camera3D.gameObject.SetActive(false);
		// Only the Camera component is disabled, so the NGUI camera's object stays active.
		cameraNGUI.gameObject.GetComponent<Camera>().enabled = false;
	}

	public void EnableCameras()
	{
		camera3D.gameObject.SetActive(true);
		cameraNGUI.gameObject.GetComponent<Camera>().enabled = true;
	}
}
