/*
 * Singleton that boots the app. Awake registers the instance. Start keeps the screen awake, caps
 * the frame rate at 60, picks the localization language and adds the Android social sharer. Update
 * waits until AvatarSelector reports initialised, then once hides all pages, enables the cameras
 * and shows the title page. It also advances the screen flash and quits on Escape while the title
 * page is current. NavigationManager sets lockInput while a page transition runs and clears it
 * afterwards, and button handlers read it before acting.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    #region General

    public Camera camera3D;

    /// <summary>
    /// Set in Awake. A second instance only logs an assertion error and then overwrites the
    /// reference.
    /// </summary>
    public static GameManager sInst;
    public Texture blankTexture;

    /// <summary>
    /// Set true by NavigationManager when a transition starts and cleared when it returns to idle.
    /// Most navigation handlers return early while it is set.
    /// </summary>
    public bool lockInput = false;

    /// <summary>
    /// Latches after the one-time title startup in Update so that block runs only once.
    /// </summary>
    public bool started;

    public SocialSharing socialSharer;

    /// <summary>
    /// An underscore plus the chosen language name, e.g. "_EnglishUS".
    /// </summary>
    public string languageExtension;

    void Awake()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
    }

    // Use this for initialization
    void Start()
    {
        // Never sleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
        SetLanguage();
        // The sharer is created at runtime, so any value assigned to socialSharer in the Inspector
        // is replaced here.
        socialSharer = this.gameObject.AddComponent<SocialSharing_Android>();        
    }




    /// <summary>
    /// Picks Localization.language in priority order. The system language is used if it matches a
    /// known language (case-insensitive), otherwise English. English with country code US becomes
    /// EnglishUS, and the editor always uses EnglishUS. Example: an unknown system language falls
    /// back to English, and on a US device that then becomes EnglishUS.
    /// </summary>
    void SetLanguage()
    {
        // Language
        string systemLanguage = Application.systemLanguage.ToString();

        // Widens the dev panel and logs the native language and country codes. Only the country
        // code affects the choice below.
        com.draritec.lib.DevPanel.SetWidthFraction(1.0f);

        com.draritec.lib.DevPanel.Log("Lang " + com.draritec.lib.Native.GetLanguageCode());
        com.draritec.lib.DevPanel.Log("Country " + com.draritec.lib.Native.GetCountryCode());

        bool foundLang = false;
        for (int i = 0; i < Localization.knownLanguages.Length; i++)
        {
            if (System.String.Equals(systemLanguage, Localization.knownLanguages[i], System.StringComparison.CurrentCultureIgnoreCase))
            {
                foundLang = true;
            }
        }

        if (foundLang)
        {
            Localization.language = systemLanguage;
        }
        else
        {
            Localization.language = "English";
        }

        if (Localization.language == "English" && com.draritec.lib.Native.GetCountryCode() == "US")
        {
            Localization.language = "EnglishUS";
        }

        if (Application.isEditor)
        {
            Localization.language = "EnglishUS";
        }

        languageExtension = "_" + Localization.language;

    }

    // Update is called once per frame
    void Update()
    {
        // Pages stay in their Awake state until AvatarSelector finishes initialising; then every
        // page is hidden and the title is shown through a normal transition.
        if (!started && AvatarSelector.sInst.initialised)
        {
            NavigationManager.sInst.HideAllPages();
            CameraManager.sInst.EnableCameras();
            NavigationManager.sInst.ShowTitlePage();

            started = true;
        }

        UpdateFlash();
        // Escape (the Android back key in Unity) quits only from the title page.
        if (NavigationManager.sInst.currentPage == NavigationManager.ePages.EP_TITLE && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Restarts from time zero even if a flash is already running.
    /// </summary>
    public void ScreenFlash()
    {
        flashActive = true;
        flashTime = 0;
        this.flashOverlay.gameObject.SetActive(true);
    }

    bool flashActive;

    void UpdateFlash()
    {
        if (flashActive)
        {
            // The curve is sampled at normalised time; e.g. with flashDuration 0.5 and 0.25 s
            // elapsed it is read at 0.5, and the result is clamped to 0..1.
            float alpha = Mathf.Clamp01(flashAnim.Evaluate(flashTime / flashDuration));
            this.flashOverlay.alpha = alpha;

            flashTime += Time.deltaTime;

            // The overlay is deactivated once elapsed time reaches the duration, so the last alpha
            // applied is the previous frame's sample.
            if (flashTime >= flashDuration)
            {
                flashActive = false;
                this.flashOverlay.gameObject.SetActive(false);
            }
        }
    }

    float flashTime;
    public float flashDuration;
    public AnimationCurve flashAnim;

    public UIPanel flashOverlay;
    #endregion
}
