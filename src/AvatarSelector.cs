/*
 * Builds a horizontal row of avatar heads from prefabs, one per resource path, and keeps only the
 * centered head and its two neighbours loaded. The single instance registers itself in Awake.
 * Start waits for the end of the frame, measures the head spacing from two markers, then
 * instantiates the heads and links each one to this object's scroll view. UpdateAvatarSelector
 * moves the hairpiece onto the centered head and passes that head's index to SetLoadedAvatars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarSelector : MonoBehaviour {
	static public AvatarSelector	sInst			= null;

	public GameObject[] 	faces;		// array of head objects, keep here so don't have to find each update
	public TextureManager[]	facesTM;	// array of texturemanagers, keep here again
	public GameObject[]		facePrefab;	// head prefabs
	public GameObject		hairdo;
	public GameObject		activeHead;

	public string[]			avatarResourceList;	// resource path for avatar head prefabs

	public GameObject		scrollPanel;

	public GameObject[]		markers;
	public bool				initialised			= false;
	public float			headSpacing			= 0.0f;
	
	// Use this for initialization
	void Awake() {
		Global.Assert(AvatarSelector.sInst == null,
		              "Singleton fail. Instance already exists: " + AvatarSelector.sInst);
		AvatarSelector.sInst = this;
	}

	public void Start () {
		StartCoroutine(StartupInit());
	}
	
	System.Collections.IEnumerator StartupInit() {
		// Needs at least two markers. Spacing is the x gap between markers 0 and 1, so markers at
		// 0 and 120 place heads at 0, 120, 240.
		yield return new WaitForEndOfFrame();
		
		// find spacing between heads
		headSpacing = markers[1].transform.localPosition.x - markers[0].transform.localPosition.x;

		InitAvatarSelector();
		initialised = true;
	}

	public void Init() {
		
	}

	public void InitAvatarSelector() {
		Global.DebugLog("Init AvatarSelector");
		
		faces = new GameObject[avatarResourceList.Length];
		facesTM = new TextureManager[avatarResourceList.Length];
		for (int i = 0; i < avatarResourceList.Length; i++) {
			// facePrefab must have at least as many entries as avatarResourceList.
			faces[i] = GameObject.Instantiate(facePrefab[i]);
			faces[i].name = faces[i].name + "_" + i;
			// Local scale is saved before reparenting and restored afterwards, so each head keeps
			// its prefab scale under this parent.
			Vector3 saveLocalScale = faces[i].transform.localScale;
			faces[i].transform.parent = gameObject.transform;
			faces[i].transform.localPosition = new Vector3(i * headSpacing, 0f, 0f); // space heads in row
			faces[i].transform.localScale = saveLocalScale;
			faces[i].gameObject.GetComponent<UIDragScrollView>().scrollView = gameObject.GetComponent<UIScrollView>();
			foreach (Transform child in faces[i].transform) {
				UIDragScrollView dscr;
				if( dscr = child.gameObject.GetComponent<UIDragScrollView>()) {
					dscr.scrollView = gameObject.GetComponent<UIScrollView>();
				}
			}
			
			// initialise face arrays
			facesTM[i] = faces[i].transform.GetChild(0).GetComponent<TextureManager>();
			facesTM[i].assetName = avatarResourceList[i];
			facesTM[i].gameObject.GetComponent<UIDragScrollView>().scrollView = gameObject.GetComponent<UIScrollView>();
		}

		// With an empty list, BarberManager's face is left unchanged.
		if(avatarResourceList.Length > 0) {
			BarberManager.sInst.face = faces[0];
		}

	}

	// Loads assets based on the centered object
	public void SetLoadedAvatars(int selected) {
		for(int i = 0; i < avatarResourceList.Length; i++) {
			// Wraps at both ends, and adding Length keeps the value non-negative: with 5 heads and
			// 0 selected, heads 0, 1 and 4 get true.
			facesTM[i].Load(	i == selected ||
			                   	i == (selected + 1) % avatarResourceList.Length ||
			                  	i == (selected + avatarResourceList.Length - 1) % avatarResourceList.Length
			               );
		}
	}

	public void UpdateAvatarSelector() {
		// Without centering, the hairpiece keeps its current parent but is still reset to zero
		// local position.
		if(this.GetComponent<UICenterOnChild>().enabled) {
			HairManager.sInst.hairpiece.transform.parent = 
						this.GetComponent<UICenterOnChild>().centeredObject.transform;
		}
		HairManager.sInst.hairpiece.transform.localPosition = Vector3.zero;
		activeHead = HairManager.sInst.hairpiece.transform.parent.gameObject;
		for(int i = 0; i < faces.Length; i++) {
			if(HairManager.sInst.hairpiece.transform.parent.gameObject == faces[i]) {
				sInst.SetLoadedAvatars(i);
			}
		}
	}
}
