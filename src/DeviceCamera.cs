/*
 * Finds a front- or rear-facing webcam by scanning the device list, plays it into a WebCamTexture
 * shown on targetTex, and sizes and rotates that widget to fit targetTexFrame. Right after Play
 * the texture's size is not yet usable, so a coroutine waits for real dimensions and then applies
 * rotation and sizing again. Only one texture field exists, so once it is created a later turn-on
 * call plays the existing texture and does not switch device.
 */
using UnityEngine;
using System.Collections;

public class DeviceCamera : MonoBehaviour
{
	public UITexture targetTexFrame;					// used as a frame around camera texture.
	public UITexture targetTex;
	private string frontCamName = string.Empty;
	private string rearCamName = string.Empty;
	WebCamTexture frontCam;
	public bool camFailed = false;
	/// <summary>
	/// Static so the static SetCameraRotationIntoFrame can read it; it holds the negated
	/// videoRotationAngle of the last camera read.
	/// </summary>
	public static float cameraRotation;

	public void turnOnFrontCamera()
	{
		_determineFrontRearDeviceNames();
		_turnOn(frontCamName);
	}

	public void turnOnRearCamera()
	{
		_determineFrontRearDeviceNames();
		_turnOn(rearCamName);
	}
	public bool IsCameraBlocked()
	{
		// Only the iPhone player reports camFailed; every other platform answers false.
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return camFailed;
		}
		else
		{
			return false;
		}
	}

	public void turnOffCamera()
	{
		if ( frontCam )
		{
			frontCam.Stop ();
			Destroy (frontCam);
		}
	}
	public void SetTargetTexture(Texture2D newTex)
	{
		// A non-null texture shows a still image in the frame and blanks the live feed; null puts
		// the live feed back.
		if (newTex)
		{
			targetTexFrame.mainTexture = newTex;
			targetTex.mainTexture = null;
		}
		else
		{
			targetTexFrame.mainTexture = null;
			targetTex.mainTexture = frontCam;
		}
	}

	void _turnOn(string camName)
	{
		// Empty means the device scan found no camera facing that way.
		if ( camName == string.Empty )
		{
			Global.DebugLog( "no such camera as " + camName );
			camFailed = true;
			return;
		}

		Global.DebugLog( "powering up this cam name: " + camName );
		if (frontCam == null)
		{
			frontCam = this.CreateWebcamTexture(camName);
			targetTex.mainTexture = frontCam;
		}
		Global.DebugLog( "WebCam width: " + frontCam.width );
		frontCam.Play();

		StartCoroutine(_workAroundRisibleUnityBug());

		cameraRotation = -frontCam.videoRotationAngle;
		SetCameraRotationIntoFrame(targetTex, targetTexFrame);
	}

	WebCamTexture CreateWebcamTexture(string deviceName)
	{
		return new WebCamTexture(deviceName, Screen.width / 2 , Screen.height / 2 ,30        );
	}

	public static void SetCameraRotationIntoFrame(UITexture tex, UITexture texFrame)
	{
		// With frame height 400 and a 640x480 texture, the frame width becomes 400*480/640 = 300;
		// the next lines give tex the frame's size with width and height swapped.
		texFrame.width = (int)(texFrame.height * ( (float)tex.mainTexture.height / tex.mainTexture.width));
		tex.transform.eulerAngles = new Vector3(0,0,cameraRotation);
		tex.width = texFrame.height;
		tex.height = texFrame.width;
	}
	IEnumerator  _workAroundRisibleUnityBug()
	{ // the camera reports meaningless dimensions until it has delivered its first frames.
		// Polls once per frame and keeps polling for as long as the reported width stays below
		// 100.
		while ( frontCam.width < 100 )
		{
			Global.DebugLog( "the width/height values are not yet ready.");
			Global.DebugLog( ""+ frontCam.width + " " + frontCam.height);
			yield return null;
		}
		Global.DebugLog( "the width/height values are now meaningful.");
		Global.DebugLog( ""+ frontCam.width + " " + frontCam.height);
		// The angle and size read in _turnOn were placeholders until now.
		cameraRotation = -frontCam.videoRotationAngle;
		SetCameraRotationIntoFrame(targetTex, targetTexFrame);
		_correctlySetPlaneSoThatItShowsACorrectSquareImage(frontCam.width, frontCam.height);

	}
	// incomingWidth,incomingHeight refer to the dimensions of the image arriving from the camera.
	void _correctlySetPlaneSoThatItShowsACorrectSquareImage(float incomingWidth, float incomingHeight)
	{
		// Sets width from height times the texture's aspect ratio: a height of 300 with a 640x480
		// texture gives a width of 400.
		targetTex.width = (int)(targetTex.height * ( (float)targetTex.mainTexture.width / targetTex.mainTexture.height));
	}

	// all this to get the name of the device :)
	void _determineFrontRearDeviceNames()
	{
		WebCamDevice[] devices = WebCamTexture.devices;

		// When several devices face the same way, the last one listed wins.
		for (int i = 0; i < devices.Length; i++) 
		{
			Global.DebugLog( "... " + i + " devices[i].name:" + devices[i].name);
			if (devices[i].isFrontFacing)
			{
				frontCamName = devices[i].name;
				Global.DebugLog( "that's a front camera .. " + frontCamName );
			}
			if (!devices[i].isFrontFacing)
			{
				rearCamName = devices[i].name; 
				Global.DebugLog( "that's a rear camera .. " + rearCamName );
			}
		}
	}
}
