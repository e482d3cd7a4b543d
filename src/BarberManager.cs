/*
 * Runs the barber screen as a singleton with two states, avatar selection and barbering. InitPage
 * maps the latest camera capture onto the selectable heads, resets hair and tools and enters
 * avatar selection, whose per-frame work Update hands to AvatarSelector; SelectAvatar then reveals
 * the tool table, keeps only the chosen head visible and enters barbering. Saving runs
 * SavePicturePressed, which swaps in the photo overlays, then SavePicture, whose coroutine reads a
 * clipped screen rectangle into GalleryManager.currentImage, writes it as PNG and passes the path
 * to a callback that copies it to the device gallery and restores the interface through
 * SavedPicture.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class BarberManager : MonoBehaviour {
	public static BarberManager sInst;

	public GameObject nonPhotoOverlays;
	public GameObject photoOverlays;
	public float topClip, bottomClip, aspectRatio;

	const string STS_PATH = "";
	const string STS_FILENAME = "STS";
	public static string defaultScreenshotLocation;

	/// <summary>
	/// Asserts a single instance, publishes it through sInst and fixes the backup screenshot path
	/// under the persistent data folder, later passed to the save coroutine as backupLocation.
	/// </summary>
	void Awake() {
		Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
		sInst = this;

		defaultScreenshotLocation = Application.persistentDataPath + "/topknotscreenshot.png";
		Debug.Log("defaultScreenshotLocation " + defaultScreenshotLocation);
	}

	public GameObject face;

	public GameObject toolTable;
	public GameObject toolSelector;

	public GameObject avatarSelectorPanel;
	public GameObject avatarSelectorPage;

	public enum eBarberState
	{
		EBS_AVATAR_SELECTOR,
		EBS_BARBERING
	}
	
	public GameObject undoButton;
	public GameObject undoAvatarSelectButton;
	public GameObject saveButton;
	
	public eBarberState state;
	
	void Update () {
		// Nothing runs until the game has started; in the barbering state there is no per-frame
		// work here.
		if ( !GameManager.sInst.started )
			return;

		switch(state)
		{
		case eBarberState.EBS_AVATAR_SELECTOR:
			AvatarSelector.sInst.UpdateAvatarSelector();
			break;
		}
	}

	/// <summary>
	/// back set to true skips all setup and goes straight to barbering through SelectAvatar;
	/// otherwise the page is rebuilt for avatar selection.
	/// </summary>
	public void InitPage( bool back)
	{
		if ( !back )
		{
			// Heads are retextured only when a CaptureManager instance exists; a null lastCapture
			// leaves texture scale and offset untouched.
			if ( CaptureManager.sInst )
			{
				foreach(var head in AvatarSelector.sInst.faces)
				{
					head.SetActive(true);
					head.GetComponent<Renderer>().material.mainTexture = CaptureManager.sInst.lastCapture;

					if (head.GetComponent<Renderer>().material.mainTexture)
					{
						// Horizontal scale is height/width times 0.56, and the offset works out to
						// (1 - scale)/2 so the sampled window stays centred; e.g. a 640x480
						// capture gives scale 0.75 × 0.56 = 0.42 and offset 0.29.
						Vector2 texScale = new Vector2((float)head.GetComponent<Renderer>().material.mainTexture.height / head.GetComponent<Renderer>().material.mainTexture.width, 1);
						texScale.x *= 0.56f;
						head.GetComponent<Renderer>().material.SetTextureScale("_MainTex", texScale);
						Vector2 texOffset = new Vector2(-((1 - 1/texScale.x) * 0.5f) * texScale.x, 0);
						head.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",texOffset);
					}
				}
			}
			
			HairManager.sInst.Init();
			toolSelector.GetComponent<UIScrollView>().ResetPosition();
			ToolManager.sInst.ToolSelect("Scissors");
			
			toolTable.SetActive(false);
			
			photoOverlays.SetActive(false);
			avatarSelectorPage.SetActive(true);
			avatarSelectorPanel.GetComponent<UIScrollView>().enabled = true;
			
			undoButton.GetComponent<UIButton>().enabled = false;
			saveButton.GetComponent<UIButton>().enabled = false;
			
			ToolManager.sInst.gameObject.SetActive(false);
			undoAvatarSelectButton.GetComponent<UIButton>().enabled = true;
			
			SetState( eBarberState.EBS_AVATAR_SELECTOR );
		}
		else 
		{
			SelectAvatar();
		}
	}

	/// <summary>
	/// Ends avatar selection: enables undo and save, activates ToolManager, locks the selector
	/// scroll view and hides every head except AvatarSelector.sInst.activeHead.
	/// </summary>
	public void SelectAvatar()
	{
		ShowTools(true);
		ToolManager.sInst.PlayToolSound();
		
		SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_BELL_ON_DOOR);
		SoundManager.sInst.StopMusic();

		undoButton.GetComponent<UIButton>().enabled = true ;
		saveButton.GetComponent<UIButton>().enabled = true;
		
		ToolManager.sInst.gameObject.SetActive(true);
		undoAvatarSelectButton.GetComponent<UIButton>().enabled = false;
		avatarSelectorPanel.GetComponent<UIScrollView>().enabled = false;
		
		foreach(var head in AvatarSelector.sInst.faces)
		{
			head.SetActive( head == AvatarSelector.sInst.activeHead );
		}
		
		SetState( eBarberState.EBS_BARBERING );
	}

	public void UndoBarber()
	{
		// Closes the undo confirmation before resetting the hair through HairManager.
		NavigationManager.sInst.CancelUndoConfirm();
		HairManager.sInst.ResetHair();
	}

	public void ShowTools(bool show)
	{
		toolTable.SetActive(show);
		// The tween component is re-enabled on each call so it can play again in either direction;
		// showing restarts it from the beginning, hiding plays it backwards.
		toolTable.GetComponent<TweenPosition>().enabled = true;
		if ( show )
		{
			toolTable.GetComponent<TweenPosition>().ResetToBeginning();
			toolTable.GetComponent<TweenPosition>().PlayForward();
		}
		else
		{
			toolTable.GetComponent<TweenPosition>().PlayReverse();
		}
		toolTable.GetComponent<UISprite>().color = Color.white;
	}

	public void SavePicturePressed()
	{
		// Ignored while input is locked.
		if ( GameManager.sInst.lockInput )
			return;

		NavigationManager.sInst.ShowNavBar(false);

		ToolManager.sInst.StopToolSounds();
		SoundManager.sInst.PlaySound(SoundManager.eSfx.SFX_CAPTURE);

		GalleryManager.sInst.mainImage.GetComponent<TweenRotation>().ResetToBeginning();
		GalleryManager.sInst.mainImage.GetComponent<TweenRotation>().PlayForward();
		GalleryManager.sInst.mainImage.GetComponent<TweenScale>().ResetToBeginning();
		GalleryManager.sInst.mainImage.GetComponent<TweenScale>().PlayForward();
		GalleryManager.sInst.mainImage.GetComponent<TweenColor>().ResetToBeginning();
		GalleryManager.sInst.mainImage.GetComponent<TweenColor>().PlayForward();

		// Overlays, nav bar and the puff effect change before SavePicture so the end-of-frame
		// capture shows the photo overlays instead of the editing interface.
		nonPhotoOverlays.SetActive(false);
		photoOverlays.SetActive(true);
		
		ToolManager.sInst.puffFX.gameObject.SetActive(false);

		SavePicture();
	}
	
	void SavedPicture()
	{
		NavigationManager.sInst.ShowNavBar(true);
		
		nonPhotoOverlays.SetActive(true);
		photoOverlays.SetActive(false);
		
		NavigationManager.sInst.ShowGallerySingle();
		
		GameManager.sInst.ScreenFlash();
	}

	public void SavePicture()
	{
		// Height is the screen band between topClip and bottomClip, width follows aspectRatio and
		// is capped at the screen width, and both round down to multiples of 4; e.g. a 1080x1920
		// screen with clips 0.1 and 0.9 and ratio 0.75 gives height 1536 and width 1152, capped to
		// 1080.
		var height = (int)(Screen.height*(bottomClip-topClip));
		var width = (int)(height*aspectRatio);

		//round them to multiples of 4
		height &= ~3;
		
		if (width > Screen.width) {
			width = Screen.width;
		}

		width &= ~3;
		
		// Centres the rectangle horizontally; width 1080 on a 1080-wide screen gives offset 0.
		var xOffset = (int)(Screen.width*0.5f - width*0.5f); //only works with an even image size.
		
		
		// The rect y is measured from the bottom, as ReadPixels expects, so 1 - bottomClip places
		// the lower edge; with bottomClip 0.9 on 1920 rows y is 192.
		var clipper = new Rect(xOffset, Screen.height*(1-bottomClip),width,height);

		string savepath = string.Empty;
		// The name is STS_ plus the local time in a yyyy-MM-dd_HH-mm-ss pattern; savepath is
		// empty, so the file goes directly into the persistent data folder.
		string filename = string.Format("{0}_{1}.png", STS_FILENAME, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		
		// The callback receives the written file's full path, copies it to the Android gallery
		// through Prime31 and then restores the interface.
		StartCoroutine(saveScreenshotToSDCard((path) =>
		                                      {
			
			var didSaveToGallery = Prime31.EtceteraAndroid.saveImageToGallery(path, "My image from Unity");
			
			Global.DebugLog("did save to gallery: " + didSaveToGallery);
			
			SavedPicture();
		}, clipper, savepath, filename, defaultScreenshotLocation));
	}
	
	IEnumerator saveScreenshotToSDCard(Action<string> completionHandler, Rect clipper, string savepath, string filename, string backupLocation)
	{
		// ReadPixels needs the finished frame, which is also when the overlay changes made in
		// SavePicturePressed are first rendered.
		yield return new WaitForEndOfFrame();
		
		GetCaptureArea(clipper);
		
		var bytes = GalleryManager.sInst.currentImage.EncodeToPNG();
		var path = Path.Combine(Application.persistentDataPath + savepath, filename);

		File.WriteAllBytes(path, bytes);

		// The same bytes also go to backupLocation when it is non-empty, overwriting that single
		// file on every save.
		if ( backupLocation.Length > 0 )
		{
			File.WriteAllBytes(backupLocation, bytes);
		}
		
		Global.DebugLog("Saving to SD success: " + File.Exists(path) + "  Path: " + path);
		
		// Two further frames pass before the completion handler runs.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		completionHandler(path);
	}
	
	void GetCaptureArea(Rect clippedRegion)
	{
		// The previous image is destroyed so only one capture texture is kept; the new one matches
		// the rect size and is filled from the current render target.
		if (GalleryManager.sInst.currentImage) Destroy(GalleryManager.sInst.currentImage);
		GalleryManager.sInst.currentImage = new Texture2D((int)clippedRegion.width, (int)clippedRegion.height, TextureFormat.RGB24, false);
		GalleryManager.sInst.currentImage.ReadPixels(clippedRegion, 0, 0, false);
		GalleryManager.sInst.currentImage.Apply();
	}

	public void SetState( eBarberState newState )
	{
		state = newState;
	}
}
