/*
 * Drives the photo capture page through a DeviceCamera component on the same object. InitPage
 * returns the UI to its pre-capture layout and turns on the front camera, except on the first
 * visit, when a coroutine pushes the help page after 0.6 s instead. TakePhoto copies the live
 * camera frame, rotated by DeviceCamera.cameraRotation, into lastCapture, which
 * BarberManager.InitPage later maps onto the heads, then stops the camera and shows the use and
 * discard buttons; DiscardPhoto restarts the camera. Update raises a refusal popup once if the
 * camera is blocked while the capture page is showing.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CaptureManager : MonoBehaviour {
	private DeviceCamera dCam;
	
	public static CaptureManager sInst;
	
	public GameObject takePictureButton, usePictureButton, discardPictureButton;
	public GameObject guideText, confirmText;
	

	void Awake()
	{
		Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst );
		sInst = this;
		
		dCam = GetComponent<DeviceCamera>();
	}
	
	public Texture2D lastCapture;
	
	
	void Update()
	{
		if ( NavigationManager.sInst.currentPage == NavigationManager.ePages.EP_CAPTURE && !shownCameraErrorPopup )
		{
			if ( dCam.IsCameraBlocked() )
			{
				NavigationManager.sInst.PushPopupBox(Localization.Get("#Camera_RefusalTitle"), Localization.Get("#Camera_RefusalBody"));
				shownCameraErrorPopup = true;
			}
		}
	}
	
	bool shownHelp = false;
	/// <summary>
	/// Set once the popup is raised and not cleared here, so the popup appears at most once per
	/// instance.
	/// </summary>
	bool shownCameraErrorPopup = false;
	
	public void InitPage()
	{
		SetCapturedState(false);
		
		if ( shownHelp )
		{
			dCam.turnOnFrontCamera();
		}
		else
		{
			StartCoroutine(ShowHelpScreen());
		}
	}
	
	public IEnumerator InitCamera() {
		yield return new WaitForSeconds(0.6f);
		
		
		
		dCam.turnOnFrontCamera();
	}
	
	IEnumerator ShowHelpScreen(){
		
		Global.DebugLog("Showing help");
		
		yield return new WaitForSeconds(0.6f);
		
		shownHelp = true;
		NavigationManager.sInst.PushPage(NavigationManager.ePages.EP_HELP);
		
		NavigationManager.sInst.TweenPage(NavigationManager.ePages.EP_HELP, true);
		
	}
	
	public void ClosePage()
	{
		dCam.turnOffCamera();
	}
	
	public void TakePhoto()
	{
		// The frame is read before turnOffCamera because pixels are copied only while the
		// WebCamTexture is playing.
		CapturePhoto();
		dCam.turnOffCamera();
		
		GameManager.sInst.ScreenFlash();
		
		SetCapturedState(true);
	}
	
	void SetCapturedState(bool captured)
	{
		takePictureButton.SetActive(!captured);
		usePictureButton.SetActive(captured);
		discardPictureButton.SetActive(captured);
		
		guideText.SetActive(!captured);
		confirmText.SetActive(captured);

		// While captured the camera target shows lastCapture; otherwise null is passed.
		dCam.SetTargetTexture(captured ? lastCapture : null);
	}
	
	public void DiscardPhoto()
	{
		dCam.turnOnFrontCamera();
		SetCapturedState(false);
	}
	
	
	public void CapturePhoto()
	{
		// The previous capture is destroyed first so repeated photos do not accumulate textures.
		if ( lastCapture != null )
		{
			GameObject.Destroy(lastCapture);
			lastCapture = null;
		}
		
		Global.DebugLog("tex: " + dCam.targetTex.mainTexture);
		
		lastCapture = ExtractPhoto((WebCamTexture)dCam.targetTex.mainTexture);
	}
	
	Texture2D ExtractPhoto(WebCamTexture srcTex){
		
		Texture2D dest = null;
		
		// Without a camera texture, a bundled test image is used and cameraRotation is forced to
		// -270 so it takes the quarter-turn branch.
		if (srcTex) {
			Global.DebugLog("Capturing from camera texture: " + srcTex + " at " + srcTex.width + " x " + srcTex.height);
			GetRotatedImage(srcTex, srcTex.width, srcTex.height, ref dest);
		} else {
			string fileName = "test/testface";
			
			Texture2D testTexture = (Texture2D)Resources.Load<Texture>(fileName);

			DeviceCamera.cameraRotation = -270;

			GetRotatedImage(testTexture, testTexture.width, testTexture.height, ref dest);
				
			Resources.UnloadAsset(testTexture);
			
			Global.DebugLog("Using test face: " + dest);
		}
		
		return dest;
	}
		

	void GetRotatedImage(Texture2D src, int width, int height, ref Texture2D dest)
	{
		Color32[] pixels = src.GetPixels32();
		GetRotatedImage(pixels, width, height, ref dest);
	}

	void GetRotatedImage(WebCamTexture src, int width, int height, ref Texture2D dest)
	{
		if( src && src.isPlaying)
		{
			Color32[] pixels = src.GetPixels32();
			GetRotatedImage(pixels, width, height, ref dest);
		}
	}
	
	void GetRotatedImage(Color32[] pixels, int width, int height, ref Texture2D dest)
	{
		// Quarter turns swap the dimensions: output row j, column i takes source row height-1-i,
		// column j. E.g. a 4x3 source yields a 3x4 image whose first pixel is source row 2, column
		// 0.
		if ((int)DeviceCamera.cameraRotation == -270 || (int)DeviceCamera.cameraRotation == 90)
		{
			dest = new Texture2D(height, width, TextureFormat.ARGB32, false);
			
			Color32[] rotatedPixels = dest.GetPixels32();
			
			int position = 0;
			for (int j = 0; j < width; j++) {
				for (int i = 0; i < height; i++) {
					rotatedPixels[position] = pixels[(height - 1 - i) * width + j];
					position ++;
				}
			}
			
			dest.SetPixels32(rotatedPixels);
			dest.Apply();
		}
		else if ((int)DeviceCamera.cameraRotation == -90 || (int)DeviceCamera.cameraRotation == 270)
		{
			dest = new Texture2D(height, width, TextureFormat.ARGB32, false);
			
			Color32[] rotatedPixels = dest.GetPixels32();
			
			int position = 0;
			for (int j = 0; j < width ; j++) {
				for (int i = 0; i < height ; i++) {
					// Here output row j, column i takes source row i, column width-1-j, turning
					// the other way.
					rotatedPixels[position] = pixels[width - 1 - j + i * width];
					position ++;
				}
			}
			
			dest.SetPixels32(rotatedPixels);
			dest.Apply();
		}
		else if ((int)DeviceCamera.cameraRotation == 0)
		{
			dest = new Texture2D(width, height, TextureFormat.ARGB32, false);
			dest.SetPixels32(pixels);
			dest.Apply();
		}
		else
		{
			// Any other rotation leaves dest null, so ExtractPhoto returns null and lastCapture
			// stays empty.
			Global.DebugLogError("Unhandled camera rotation: " + DeviceCamera.cameraRotation );
		}
	}
	
	void WritePNG(Texture2D srcTex, string filename){
		byte[] bytes = srcTex.EncodeToPNG();
		File.WriteAllBytes(filename, bytes);
	}
}
