/*
 * Singleton page controller. Pages are PageManager entries indexed by their ePages value.
 * ShowPage, PushPage and PopPage set currentPage and pageToHide, then enter a transition state.
 * SetState shows and initialises the new page, locks input through GameManager.lockInput and
 * refreshes the nav bar. Update waits transitionTime, hides pageToHide and returns to idle, which
 * unlocks input and re-enables the current page's buttons. Push and pop keep one saved page in
 * lastPage. Most button handlers check lockInput first, then navigate, share through the social
 * sharer, or call into the capture and barber managers.
 */
using UnityEngine;
using System.Collections;


public class NavigationManager : MonoBehaviour {

	#region Singleton
	public static NavigationManager sInst;
	#endregion

	// How long the page transitions will take
	public float transitionTime;

	/// <summary>
	/// Indexed by (int)ePages, so element order must match the enum, with 14 entries from the nav
	/// bar at 0 to the popup box at 13. EP_UNSET (-1) must never reach an index.
	/// </summary>
	public PageManager[] pages;

	/// <summary>
	/// Page hidden when the current transition finishes; EP_UNSET means nothing to hide.
	/// </summary>
	public ePages pageToHide = ePages.EP_UNSET;
	/// <summary>
	/// The page being shown or shown last. SetState and InitPage act on this value, so it must be
	/// set before SetState is called.
	/// </summary>
	public ePages currentPage = ePages.EP_UNSET;
	public ePages nextPage = ePages.EP_UNSET;
	/// <summary>
	/// Only one saved page for PopPage. A second push overwrites it, so just one level of return is
	/// kept.
	/// </summary>
	public ePages lastPage = ePages.EP_UNSET;

    // A dodgy way of stopping reloads of bass and rollers etc when going back to edit from camera page
    public bool backAction = false;

	/// <summary>
	/// Update only acts in the two transition states, and idle is reached through SetState.
	/// </summary>
	public eState state;
	/// <summary>
	/// Seconds since the last SetState, compared against transitionTime.
	/// </summary>
	private float stateTime = 0.0f;
	private bool popping = false;

	void Awake () {
		Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
		sInst = this;
    
        // At start shows ALL pages (We cant start all hidden or some self set up will not happen)
		ShowAllPages();
	}

    /// <summary>
    /// Values double as indices into pages: EP_NAVBAR is 0 and the rest count up to EP_POPUPBOX at
    /// 13.
    /// </summary>
    public enum ePages
    {
        EP_UNSET = -1,
        EP_NAVBAR = 0,
        EP_TITLE,
        EP_INFO,
        EP_CAPTURE,
		EP_BARBER,
        EP_HELP,
        EP_HOME_CONFIRM,
        EP_UNDO_CONFIRM,
        EP_GALLERY_SINGLE,
        EP_FACEBOOK_ADVERT_SHARE,
        EP_FACEBOOK_PICTURE_SHARE,
        EP_TWITTER_ADVERT_SHARE,
        EP_TWITTER_PICTURE_SHARE,
        EP_POPUPBOX,
    }

	/// <summary>
	/// Replaces the current page with capture; the old page is hidden once the transition ends.
	/// </summary>
	public void StartGame()
	{
		if (GameManager.sInst.lockInput) return;

        ShowPage(ePages.EP_CAPTURE);
	}

	public void ShowInfoPage()
	{
        if (GameManager.sInst.lockInput) return;

        // Info is pushed as an overlay, so the page beneath stays visible with its buttons
        // disabled until PopInfoPage.
        ShowNavBar(false);
        PushPage(ePages.EP_INFO);
    }

    /// <summary>
    /// Also the startup target from GameManager. It shows the title, starts the menu music, turns
    /// off interstitials in the first session and then requests a default-location interstitial.
    /// </summary>
    public void ShowTitlePage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(true);
        ShowPage(ePages.EP_TITLE);
        SoundManager.sInst.PlayMusic(SoundManager.eMusic.MUSIC_MAIN_MENU);

		ChartboostSDK.Chartboost.setShouldRequestInterstitialsInFirstSession(false);

		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
    }

	/// <summary>
	/// Chartboost callbacks subscribed in Start. All of them only log, and
	/// shouldDisplayInterstitial returns true for every location.
	/// </summary>
	void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
		Debug.Log(string.Format("CHARTBOOST didFailToLoadInterstitial: {0} at location {1}", error, location));
	}
	
	// Called when the user dismisses the interstitial 
	// If you are displaying the add yourself, dismiss it now.
	void didDismissInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST didDismissInterstitial: " + location);
	}
	
	// Same as above, but only called when dismissed for a close
	void didCloseInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST didCloseInterstitial: " + location);
	}
	
	void didClickInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST didClickInterstitial: " + location);
	}
	
	void didCacheInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST didCacheInterstitial: " + location);
	}
	
	bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST shouldDisplayInterstitial: " + location);
		return true;
	}
	
	void didDisplayInterstitial(ChartboostSDK.CBLocation location) {
		Debug.Log("CHARTBOOST didDisplayInterstitial: " + location);
	}

    /// <summary>
    /// Same page switch as StartGame, plus restarting the menu music.
    /// </summary>
    public void ShowCapturePage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowPage(ePages.EP_CAPTURE);
        SoundManager.sInst.PlayMusic(SoundManager.eMusic.MUSIC_MAIN_MENU);
    }

    /// <summary>
    /// Acts on the nav bar directly, outside the transition state machine, and enables its buttons
    /// only when it is shown.
    /// </summary>
    public void ShowNavBar(bool show)
    {
        Global.DebugLog("NavBar: " + show);
        pages[(int)ePages.EP_NAVBAR].ShowPage(show);
        pages[(int)ePages.EP_NAVBAR].EnableButtons(show);
    }

    public void ShowBarber()
    {
        if (GameManager.sInst.lockInput)
            return;

        ShowPage(ePages.EP_BARBER);
    }

    /// <summary>
    /// backAction is handed to BarberManager.InitPage when the barber page initialises, and
    /// InitPage clears it right after.
    /// </summary>
    public void BackToBarber()
    {
        if (GameManager.sInst.lockInput)
            return;

        backAction = true;
        ShowPage(ePages.EP_BARBER);
    }

    public void ShowGallerySingle()
    {
        if (GameManager.sInst.lockInput) return;

        // Fades the current page out and the gallery page in through their alpha tweens, then
        // switches pages through the normal transition.
        pages[(int) currentPage].GetComponent<TweenAlpha>().Play(false);
        pages[(int) ePages.EP_GALLERY_SINGLE].GetComponent<TweenAlpha>().Play(true);

        ShowPage(ePages.EP_GALLERY_SINGLE);
    }
    
    /// <summary>
    /// Rewinds the page's alpha tween to its start before playing it forward or in reverse.
    /// </summary>
    public void TweenPage(ePages page, bool forward)
    {
        pages[(int) page].GetComponent<TweenAlpha>().ResetToBeginning();
        pages[(int) page].GetComponent<TweenAlpha>().Play(forward);
    }

    public void PopInfoPage()
    {
        if (GameManager.sInst.lockInput) return;

        // Ignores the request while the current page's component has a pending Invoke.
        if (pages[(int)currentPage].GetComponent<TweenAlpha>().IsInvoking()) return;

        ShowNavBar(true);
        PopPage();
    }

    public void PopHelpPage()
    {
        // Pops only while help is current. It then starts CaptureManager's camera initialisation
        // as a coroutine on this object.
        if (GameManager.sInst.lockInput || currentPage != ePages.EP_HELP) return;

        PopPage();

        StartCoroutine(CaptureManager.sInst.InitCamera());
    }

    public void RequestFacebookAdvertShare()
    {
        Global.DebugLog("Sharing Advert on facebook");

        // Advert requests pass false with an empty path; the picture requests below pass true with
        // BarberManager's default screenshot location.
        GameManager.sInst.socialSharer.ShareOnFacebook(false, string.Empty);
    }

    public void RequestFacebookPictureShare()
    {
        GameManager.sInst.socialSharer.ShareOnFacebook(true, BarberManager.defaultScreenshotLocation);
    }

    public void RequestTwitterAdvertShare()
    {
        Global.DebugLog("Sharing Advert on Twitter");
        GameManager.sInst.socialSharer.ShareOnTwitter(false, string.Empty);
    }

    public void RequestTwitterPictureShare()
    {
        GameManager.sInst.socialSharer.ShareOnTwitter(true, BarberManager.defaultScreenshotLocation);
    }


    public void ShowFacebookAdvertPage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        PushPage(ePages.EP_FACEBOOK_ADVERT_SHARE);
    }

    public void ShowFacebookPicturePage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        // The image comes from the gallery's current image, and is set before the push so the page
        // shows it straight away.
        facebookPictureImage.mainTexture = GalleryManager.sInst.currentImage;
        PushPage(ePages.EP_FACEBOOK_PICTURE_SHARE);

        // Keeps the widget height and sets the width from the texture's aspect ratio; e.g. height
        // 400 with a 1280x720 texture gives 400 * 1.7778 = 711.
        facebookPictureImage.width = (int)(facebookPictureImage.height * (facebookPictureImage.mainTexture.width / (float)facebookPictureImage.mainTexture.height));

        facebookPictureImage.UpdateAnchors();
    }

    public void ShowTwitterAdvertPage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        // The post text is prefilled from the localization table each time the page opens.
        twitterAdvertPostText.GetComponent<UIInput>().value = Localization.Get("#Title_Screen_Share_MSG");
        PushPage(ePages.EP_TWITTER_ADVERT_SHARE);
    }

    public void ShowTwitterPicturePage()
    {
        if (GameManager.sInst.lockInput)
            return;

        ShowNavBar(false);
        twitterPictureImage.mainTexture = GalleryManager.sInst.currentImage;
        twitterPicturePostText.GetComponent<UIInput>().value = Localization.Get("#Gallery_Share_MSG");
        PushPage(ePages.EP_TWITTER_PICTURE_SHARE);

        twitterPictureImage.width = (int)(twitterPictureImage.height * (twitterPictureImage.mainTexture.width / (float)twitterPictureImage.mainTexture.height));

        twitterPictureImage.UpdateAnchors();
    }
        
    /// <summary>
    /// Casts to the SocialSharing_Android component that GameManager.Start adds, sends the label
    /// text, then closes the page. The three Post handlers below do the same.
    /// </summary>
    public void PostFacebookAdvert()
    {
        ((SocialSharing_Android)GameManager.sInst.socialSharer).SendFacebookMessage(facebookAdvertPostText.text);
        PopFacebookPage();
    }

    public void PostFacebookPicture()
    {
        ((SocialSharing_Android)GameManager.sInst.socialSharer).SendFacebookMessage(facebookPicturePostText.text);
        PopFacebookPage();
    }

    public void PostTwitterAdvert()
    {
        ((SocialSharing_Android)GameManager.sInst.socialSharer).SendTwitterMessage(twitterAdvertPostText.text);
        PopFacebookPage();
    }

    public void PostTwitterPicture()
    {
        ((SocialSharing_Android)GameManager.sInst.socialSharer).SendTwitterMessage(twitterPicturePostText.text);
        PopFacebookPage();
    }

    /// <summary>
    /// Shared close for all four social pages. It re-shows the nav bar and pops back to the page
    /// they were pushed over.
    /// </summary>
    public void PopFacebookPage()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(true);
        PopPage();
    }





    /// <summary>
    /// Confirm dialogs are pushed over the current page with the nav bar hidden, and the matching
    /// Cancel handlers re-show the nav bar and pop.
    /// </summary>
    public void ShowHomeConfirm()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        PushPage(ePages.EP_HOME_CONFIRM);
    }
    public void CancelHomeConfirm()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(true);
        PopPage();
    }
    public void ShowUndoConfirm()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        PushPage(ePages.EP_UNDO_CONFIRM);
    }
    public void CancelUndoConfirm()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(true);
        PopPage();
    }

    /// <summary>
    /// Stops tool sounds and drops the top page at once with no transition. ShowTitlePage then does
    /// a full switch, which hides the restored lastPage once its transition ends.
    /// </summary>
    public void GotoHome()
    {
        if (GameManager.sInst.lockInput) return;

        Global.DebugLog("Going HOME");
        Global.DebugLog("Nav state");

        ToolManager.sInst.StopToolSounds();

        PopPageInstant();

        ShowTitlePage();
    }

    /// <summary>
    /// Logs before the lock check, so a blocked request is still logged.
    /// </summary>
    public void PushPopupBox(string titleText, string bodyText)
    {
        Global.DebugLog("PushPopupBox: " + titleText);
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(false);
        this.popupBoxTitle.text = titleText;
        this.popupBoxBody.text = bodyText;
        // Labels are filled before the push so the popup shows the new text immediately.
        PushPage(ePages.EP_POPUPBOX);
    }

    public void PopPopupBox()
    {
        if (GameManager.sInst.lockInput) return;

        ShowNavBar(true);
        PopPage();
    }

    /// <summary>
    /// Takes the photo, then replaces capture with the barber page. HidePage calls
    /// CaptureManager.ClosePage when capture is hidden.
    /// </summary>
    public void TakePicture()
    {
        if (GameManager.sInst.lockInput)
            return;

        CaptureManager.sInst.TakePhoto();

        ShowBarber();
    }

    public void DiscardPicture()
    {
        if (GameManager.sInst.lockInput)
            return;

        CaptureManager.sInst.DiscardPhoto();
    }

    public void SelectAvatar()
    {
        BarberManager.sInst.SelectAvatar();
    }

    public void UndoBarber()
    {
        BarberManager.sInst.UndoBarber();
    }

    /// <summary>
    /// The URL is read from the localization table, so each language can point to its own address.
    /// </summary>
    public void VisitBellarel()
    {
        Application.OpenURL(Localization.Get("#Info_BellarelURL"));
    }

    public void VisitEvdaTix()
    {
        Application.OpenURL(Localization.Get("#Info_EvdaTixURL"));
    }

    public void WatchTrailer()
    {
        Application.OpenURL(Localization.Get("#Info_WatchTrailerURL"));
    }

    public void VisitShaunWebsite()
    {
        Application.OpenURL(Localization.Get("#Info_VisitShaunSiteURL"));
    }

    public void ShowPage(ePages page)
    {
        ShowPage(page, true);
    }


    /// <summary>
    /// Does not touch lastPage. With hideOld false the previous page is left visible underneath.
    /// </summary>
    public void ShowPage(ePages page, bool hideOld)
	{
		// Set the state to change page
        if (hideOld)
        {
            pageToHide = currentPage;
        }
        else
        {
            pageToHide = ePages.EP_UNSET;
        }
        currentPage = page;

		// Change state
		SetState(eState.ES_TRANSITION);
	}

    /// <summary>
    /// Capture gets CaptureManager.ClosePage before it hides. Every page is then hidden through
    /// PageManager, which also unloads its textures and disables its buttons.
    /// </summary>
    public void HidePage(ePages page)
    {
		PageManager pm = pages[(int)page];
		switch (page)
            {
			case ePages.EP_CAPTURE:
				pm.GetComponent<CaptureManager>().ClosePage();
                break;
        }


		pm.ShowPage(false);

    }

    /// <summary>
    /// Activates any inactive page objects so their own setup runs. GameManager later calls
    /// HideAllPages once AvatarSelector is ready.
    /// </summary>
    public void ShowAllPages()
    {
        foreach (PageManager page in pages)
        {
            if (!page.gameObject.activeSelf) page.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Deactivates objects directly rather than through PageManager.ShowPage, so registered
    /// textures are not told to unload.
    /// </summary>
    public void HideAllPages()
    {
        foreach (PageManager page in pages)
        {
            page.gameObject.SetActive(false);
        }
    }

	#region Page Stack

	/// <summary>
	/// The current page stays visible (pageToHide is EP_UNSET) with its buttons disabled, and is
	/// saved as lastPage. Example: from the title, ShowInfoPage pushes info, and PopPage returns to
	/// the title and hides info.
	/// </summary>
	public void PushPage(ePages page)
	{
		pages[(int)currentPage].EnableButtons(false);
		pageToHide = ePages.EP_UNSET;
		lastPage = currentPage;
        currentPage = page;
		SetState(eState.ES_TRANSITION);
	}

	/// <summary>
	/// Does not change lastPage, so popping twice returns to the same page. The popped page is
	/// hidden after the transition. Does nothing until a page has been pushed.
	/// </summary>
	public void PopPage(){
		if (lastPage == ePages.EP_UNSET) return;

		pageToHide = currentPage;
		currentPage = lastPage;
		// The pop transition neither shows nor initialises the restored page, since it stayed
		// visible beneath. Its buttons come back when idle is reached.
		SetState(eState.ES_TRANSITION_POP);

	}

    /// <summary>
    /// Hides the top page immediately and skips the transition, so state, stateTime and lockInput
    /// are left as they were.
    /// </summary>
    public void PopPageInstant()
    {
        pageToHide = currentPage;
        currentPage = lastPage;
        HidePage(pageToHide);
        pageToHide = ePages.EP_UNSET;
    }

	#endregion



    // Use this for initialization
    void Start () {
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
	}
	
	// Update is called once per frame
	void Update () {

		// Grows in every state, but only the transition states read it.
		stateTime += Time.deltaTime;

		switch (state)                                  
		{
		case eState.ES_TRANSITION:
		case eState.ES_TRANSITION_POP:
			// Example: with transitionTime 0.5 the old page stays visible for half a second, then
			// it is hidden and idle unlocks input.
			if (stateTime>=transitionTime){
				if (pageToHide != ePages.EP_UNSET){
					HidePage(pageToHide);
					pageToHide = ePages.EP_UNSET;
				}
				SetState(eState.ES_IDLE);
			}
			break;
		}
        
	}


	public enum eState
	{
		ES_IDLE,
		ES_TRANSITION_OUT,
		ES_TRANSITION_IN,
		ES_TRANSITION,
		ES_TRANSITION_POP,
	}

	/// <summary>
	/// Resets stateTime and runs entry actions. Idle unlocks input and enables the current page's
	/// buttons. ES_TRANSITION shows and initialises the new page with its buttons disabled and
	/// locks input. ES_TRANSITION_POP only locks input. Both transition kinds refresh the nav bar's
	/// home button.
	/// </summary>
	void SetState(eState newState)
	{
		state = newState;
		stateTime = 0.0f;
		switch (state)
		{
		case eState.ES_IDLE:
			GameManager.sInst.lockInput = false;
			pages[(int)currentPage].EnableButtons(true);
            // The two confirm dialogs are skipped, so the reverse-tween target stays on the page
            // they were opened over.
            switch (currentPage)
            {
                case ePages.EP_HOME_CONFIRM:
                    // fall through
                case ePages.EP_UNDO_CONFIRM:
                    break;
                default:
                    // when we leave one of these screens, make sure the back buttons do the right thing
                    UIPlayTween[] playTweens = pages[(int) ePages.EP_NAVBAR].GetComponent<NavBarManager>().homeConfirmButton.GetComponents<UIPlayTween>();
                    foreach (UIPlayTween pt in playTweens)
                    {
                        if (pt.playDirection == AnimationOrTween.Direction.Reverse)
                        {
                            pt.tweenTarget = pages[(int)currentPage].gameObject;
                        }
                    }
                    break;

            }
			break;

		case eState.ES_TRANSITION:
            // Activated before InitPage so the page object is live while it sets up.
            pages[(int)currentPage].ShowPage(true);
            GameManager.sInst.lockInput = true;
			
			// set this page up
			InitPage(currentPage);

			// Disable page in and out buttons
			pages[(int)currentPage].EnableButtons(false);
            
            // Refresh nav bar buttons
            pages[(int)ePages.EP_NAVBAR].GetComponent<NavBarManager>().UpdateNavBar();

			break;

		case eState.ES_TRANSITION_POP:
            // Refresh nav bar buttons
            pages[(int)ePages.EP_NAVBAR].GetComponent<NavBarManager>().UpdateNavBar();
			GameManager.sInst.lockInput = true;
			break;
		}
	}

	/// <summary>
	/// Only capture, barber and single-gallery pages have setup. backAction is cleared after every
	/// init, so it affects only the next barber init.
	/// </summary>
	void InitPage(ePages page)
	{		
		PageManager pm = pages[(int)page];
		switch (page){
		case ePages.EP_CAPTURE:
			pm.GetComponent<CaptureManager>().InitPage();
			break;
		case ePages.EP_BARBER:
			BarberManager.sInst.InitPage(backAction);
			break;
        case ePages.EP_GALLERY_SINGLE:
            GalleryManager.sInst.InitPage();
            break;
		}

        backAction = false;
	}

    #region Popup box
    /// <summary>
    /// Filled by PushPopupBox before the popup page is pushed.
    /// </summary>
    public UILabel popupBoxTitle;
    public UILabel popupBoxBody;
    #endregion

    #region social share
    /// <summary>
    /// Labels are read by the Post handlers, and the textures are set and resized by the
    /// Show*PicturePage handlers.
    /// </summary>
    public UILabel facebookAdvertPostText;
    public UILabel facebookPicturePostText;
    public UITexture facebookPictureImage;

    public UILabel twitterAdvertPostText;
    public UILabel twitterPicturePostText;
    public UITexture twitterPictureImage;
    #endregion
}
