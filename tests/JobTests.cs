/*
 * Plays the game through a fresh Game per test, given a locale, a camera as width x height :
 * angle, or extra arguments, and disposed by the using declaration. Tests drive it with command
 * strings (wait seconds, tap or swipe a named object, type into a label, press a key). They then
 * check the current page, which objects are active, the manager singletons and g.log, where
 * sounds, URL opens, posts and camera switches show up as lines. ToCapture, ToAvatars and
 * ToBarbering bring the game to a page first, and Stroke drags a tool over the hair.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ePages = NavigationManager.ePages;

/// <summary>One test for each thing a player does in the game, driven through the player's commands.</summary>
public class JobTests
{
    [Fact]
    public void StartUpBuildsHeadsThenShowsTheTitleWithMusicAndTheInterstitial()
    {
        using var g = new Game();
        g.Do("wait 1");
        // A second of waiting lets start-up finish, by which time the head selector holds its four
        // faces.
        Assert.Equal(4, AvatarSelector.sInst.faces.Length);
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.True(g["NAVBAR"].activeSelf);
        Assert.False(g["ShowHomeConfirm"].activeSelf);
        Assert.True(g.Logged("Sound: MUSIC_MAIN_MENU"));
        Assert.True(g.Logged("CHARTBOOST didCloseInterstitial: Default"));
    }

    /// <summary>
    /// fr_FR has no French match and falls back to English, while a US country code picks EnglishUS
    /// for any language.
    /// </summary>
    [Theory]
    [InlineData("en_GB.UTF-8", "English")]
    [InlineData("fr_FR.UTF-8", "English")]
    [InlineData("fr_US.UTF-8", "EnglishUS")]
    public void LanguageIsKnownOrEnglishAndEnglishUSInTheUS(string lang, string language)
    {
        using var g = new Game(lang);
        g.Do("wait 1");
        Assert.Equal(language, Localization.language);
        // The title texture's name is built from the chosen language, so it shows which
        // localisation was loaded.
        Assert.Equal("title_" + language, g["titleImage"].GetComponent<UITexture>().mainTexture.name);
    }

    [Fact]
    public void PagesSwapWithATransitionThatLocksInputAndUnloadsTheOldPageImages()
    {
        using var g = new Game();
        // ShowInfoPage is tapped while the StartGame transition still locks input, so it is
        // ignored and INFO never opens.
        g.Do("wait 1", "tap StartGame", "tap ShowInfoPage");
        Assert.True(GameManager.sInst.lockInput);
        Assert.True(g["TITLE"].activeSelf);
        // 0.55 s is long enough for the transition to finish and drop its lock.
        g.Do("wait 0.55");
        Assert.Equal(ePages.EP_CAPTURE, g.Page);
        Assert.False(g["TITLE"].activeSelf);
        Assert.False(g["INFO"].activeSelf);
        // Leaving the title points its image at the shared blank texture, and the log shows
        // title_English being unloaded.
        Assert.Equal(GameManager.sInst.blankTexture, g["titleImage"].GetComponent<UITexture>().mainTexture);
        Assert.True(g.Logged("Unloaded resource: title_English"));
    }

    [Theory]
    [InlineData("en_GB.UTF-8", "uk", "NonUS")]
    [InlineData("en_US.UTF-8", "us", "US")]
    public void InfoPageLinksOpenLocalisedUrlsAndShowsTheCountrysPart(string lang, string site, string part)
    {
        using var g = new Game(lang);
        g.Do("wait 1", "tap ShowInfoPage", "wait 1", "tap VisitBellarel", "tap VisitEvdaTix", "tap WatchTrailer", "tap VisitShaunWebsite");
        // The four taps must produce exactly four OpenURL lines, in tap order, each carrying the
        // locale's site segment.
        Assert.Equal(new[] { "bellarel", "tickets", "trailer", "website" }.Select(p => $"OpenURL: https://example.com/{site}/{p}"), g.log.Where(l => l.StartsWith("OpenURL")));
        Assert.True(g[part].activeSelf);
        // GetComponentsInChildren includes the ShowHideUS transform itself, so the -1 leaves
        // exactly one active transform below it, the country's part.
        Assert.Equal(1, g["ShowHideUS"].GetComponentsInChildren<Transform>().Length - 1);
        g.Do("tap PopInfoPage", "wait 1");
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.False(g["INFO"].activeSelf);
    }

    [Fact]
    public void StartOpensCaptureWithHelpOverItAndClosingHelpStartsTheCamera()
    {
        // The camera string "120x160:0" gives a 120x160 feed at angle 0.
        using var g = new Game(camera: "120x160:0");
        // The pages that start-up shows for a moment, closed then, neither pop nor start the camera.
        g.Do("tap PopHelpPage", "tap CancelHomeConfirm", "wait 1");
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.False(g.Logged("Camera on"));
        // StartGame shows the help page over capture, so CAPTURE is active underneath while the
        // page is EP_HELP.
        g.Do("tap StartGame", "wait 1.5");
        Assert.Equal(ePages.EP_HELP, g.Page);
        Assert.True(g["CAPTURE"].activeSelf);
        g.Do("tap PopHelpPage", "wait 1");
        Assert.Equal(ePages.EP_CAPTURE, g.Page);
        Assert.True(((WebCamTexture)g["targetTex"].GetComponent<UITexture>().mainTexture).isPlaying);
        // The frame takes the feed's 120x160 shape once its first frame has come, not the placeholder's.
        Assert.Equal(400 * 160 / 120, g["targetTexFrame"].GetComponent<UITexture>().width);
    }

    [Fact]
    public void TakePictureCapturesTheCameraFrameFlashesAndGoesToBarberAndDiscardRestartsTheCamera()
    {
        using var g = new Game(camera: "120x160:0");
        g.ToCapture();
        g.Do("tap TakePicture");
        Texture2D photo = CaptureManager.sInst.lastCapture;
        Assert.Equal((120, 160), (photo.width, photo.height));
        // The test feed's pixels are expected to carry their own x and y in red and green, so the
        // pixel at (7, 9), index 9 * 120 + 7 = 1087, reads (7, 9, 0).
        Assert.Equal((Color)new Color32(7, 9, 0, 255), (Color)photo.GetPixels32()[9 * 120 + 7]);
        Assert.True(g["flashOverlay"].activeSelf);
        Assert.True(g.Logged("Camera off"));
        Assert.Equal(ePages.EP_BARBER, g.Page);
        // TakePicture moves on to the barber page at once, so only the handler reaches Discard.
        g.Do("wait 1");
        NavigationManager.sInst.DiscardPicture();
        // One Camera on line comes from entering capture and a second from the discard restarting
        // the feed.
        Assert.Equal(2, g.log.Count(l => l.StartsWith("Camera on")));
        Assert.True(g["TakePicture"].activeSelf);
    }

    [Fact]
    public void OnIPhoneWithoutACameraTheRefusalPopupShowsAndOkClosesIt()
    {
        // The null camera argument means no camera, and the platform arguments make the game run
        // as an iPhone, where a missing camera brings up a popup.
        using var g = new Game("en_GB.UTF-8", null, "--platform", "IPhonePlayer");
        g.ToCapture();
        g.Do("wait 0.5");
        Assert.Equal(ePages.EP_POPUPBOX, g.Page);
        Assert.Equal("No camera", g["popupBoxTitle"].GetComponent<UILabel>().text);
        g.Do("tap PopPopupBox", "wait 1");
        Assert.Equal(ePages.EP_CAPTURE, g.Page);
        Assert.False(g["POPUPBOX"].activeSelf);
    }

    [Fact]
    public void AvatarsWearThePhotoASwipeCentresAnotherHeadAndSelectStartsBarbering()
    {
        using var g = new Game();
        g.ToAvatars();
        foreach (var head in AvatarSelector.sInst.faces)
        {
            Material m = head.GetComponent<Renderer>().material;
            Assert.Same(CaptureManager.sInst.lastCapture, m.mainTexture);
            // The photo is drawn at 0.42 of its width, and the offset centres that slice: (1 -
            // 0.42) / 2 = 0.29.
            Assert.Equal(0.42f, m.mainTextureScale.x, 3);
            Assert.Equal((1 - m.mainTextureScale.x) / 2, m.mainTextureOffset.x, 3);
        }
        // Swiping the first head 800 units left, then waiting 0.1 s, is expected to centre the
        // second head and move the hairpiece onto it.
        g.Do("swipe Head(Clone)_0 -800", "wait 0.1");
        GameObject second = AvatarSelector.sInst.faces[1];
        Assert.Same(second, AvatarSelector.sInst.GetComponent<UICenterOnChild>().centeredObject);
        Assert.Same(second.transform, HairManager.sInst.hairpiece.transform.parent);
        // The heads' textures show three head skins plus blank.
        Assert.Equal(new[] { "heads/head0", "heads/head1", "heads/head2", "blank" },
            AvatarSelector.sInst.facesTM.Select(t => t.GetComponent<Renderer>().material.mainTexture.name));
        g.Do("tap SelectAvatar", "wait 1");
        Assert.Equal(BarberManager.eBarberState.EBS_BARBERING, BarberManager.sInst.state);
        // Selecting keeps only the centred head active, here the second of four.
        Assert.Equal(new[] { false, true, false, false }, AvatarSelector.sInst.faces.Select(f => f.activeSelf));
        Assert.True(ToolManager.sInst.gameObject.activeSelf);
        // Saving and coming back from the gallery must leave the barbering state and the chosen
        // head as they were.
        g.Do("tap SavePicturePressed", "wait 1", "tap BackToBarber", "wait 1");
        Assert.Equal(ePages.EP_BARBER, g.Page);
        Assert.Equal(BarberManager.eBarberState.EBS_BARBERING, BarberManager.sInst.state);
        Assert.True(second.activeSelf);
    }

    [Fact]
    public void AToolButtonSelectsItsToolWithGlowEffectAndSoundAndDyeButtonsCarryTheirColours()
    {
        using var g = new Game();
        g.ToBarbering();
        // Each dye button is tinted with its own entry in dyeColours, here index 3.
        Assert.Equal(ToolManager.sInst.dyeColours[3], g["Colour3"].GetComponent<UISprite>().color);
        g.Do("tap Comb");
        Assert.Equal(ToolManager.eTools.ET_COMB, ToolManager.sInst.currentTool);
        Assert.True(g["Comb"].GetComponent<ToolButton>().glowSprite.activeSelf);
        Assert.False(g["Scissors"].GetComponent<ToolButton>().glowSprite.activeSelf);
        Assert.Same(g["Comb"].transform, ToolManager.sInst.selectedFX.transform.parent);
        // The tool-select sound must be the last line logged, after the glow and effect moves.
        Assert.Equal("Sound: SFX_TOOL_SEELCT", g.log.Last());
        g.Do("tap Colour3");
        Assert.Equal(ToolManager.eTools.ET_COLOUR, ToolManager.sInst.currentTool);
        Assert.Equal(ToolManager.sInst.dyeColours[3], ToolManager.sInst.dyeColour);
    }

    [Fact]
    public void ScissorsDraggedAcrossTheTipsCutTuftsThatFallAndSwitchOff()
    {
        using var g = new Game();
        g.ToBarbering();
        // A fresh head carries 20 tufts.
        Assert.Equal(20, g.Tufts.Length);
        g.Stroke("Scissors", 0.8f);
        Tuft[] fallen = ToolManager.sInst.barbersFloor.GetComponentsInChildren<Tuft>();
        Assert.NotEmpty(fallen);
        // Only tufts above the root (index > 0) fall from a scissor stroke at 0.8, and each one is
        // re-parented under the floor with falling set.
        Assert.All(fallen, t => Assert.True(t.falling && t.index > 0));
        Assert.Equal(20 - fallen.Length, g.Tufts.Length);
        // Three seconds is enough for every fallen tuft to leave the floor.
        g.Do("wait 3");
        Assert.Empty(ToolManager.sInst.barbersFloor.GetComponentsInChildren<Tuft>());
    }

    [Fact]
    public void ShampooLocksInputWhileItsAnimationCleansTheHairWithBubblesAndTowel()
    {
        using var g = new Game();
        g.ToBarbering();
        // The hair is dyed first so that the shampoo has colour to wash out.
        g.Stroke("Colour0", 0.3f);
        Assert.Contains(g.Tufts, t => t.hairCol != Color.white);
        g.Do("tap Shampoo");
        Assert.True(GameManager.sInst.lockInput);
        Assert.True(ToolManager.sInst.shampooFrame.activeSelf);
        // After 2.1 s the shampoo animation has ended, its frame is hidden and input unlocked, and
        // every tuft is back to white.
        g.Do("wait 2.1");
        Assert.False(GameManager.sInst.lockInput);
        Assert.False(ToolManager.sInst.shampooFrame.activeSelf);
        Assert.True(g.Logged("Sound: SFX_BUBBLING_0") && g.Logged("Sound: SFX_TOWEL_DRY"));
        Assert.All(g.Tufts, t => Assert.Equal(Color.white, t.hairCol));
    }

    [Fact]
    public void UndoConfirmedResetsTheHairAndCancelKeepsIt()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Stroke("Clippers", 0.1f);
        // A low clippers stroke must remove at least one of the 20 tufts, and cut records how many
        // remain.
        int cut = g.Tufts.Length;
        Assert.True(cut < 20);
        g.Do("tap ShowUndoConfirm", "wait 1", "tap CancelUndoConfirm", "wait 1");
        Assert.Equal(ePages.EP_BARBER, g.Page);
        Assert.Equal(cut, g.Tufts.Length);
        // Only a confirmed undo restores all 20 tufts, and the page stays on the barber.
        g.Do("tap ShowUndoConfirm", "wait 1", "tap UndoBarber", "wait 1");
        Assert.Equal(ePages.EP_BARBER, g.Page);
        Assert.Equal(20, g.Tufts.Length);
    }

    [Fact]
    public void SaveWritesTheCroppedDatedPngAndItsCopiesAndOpensTheGalleryWithAFlash()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Do("tap SavePicturePressed", "wait 0.2");
        // Single() requires exactly one dated STS_*.png in the data folder.
        string dated = Directory.GetFiles(g.data, "STS_*.png").Single();
        // The default screenshot location must hold a byte-for-byte copy of the dated file, and
        // the Gallery folder another copy under the same name.
        Assert.Equal(File.ReadAllBytes(dated), File.ReadAllBytes(BarberManager.defaultScreenshotLocation));
        Assert.True(File.Exists(Path.Combine(g.data, "Gallery", Path.GetFileName(dated))));
        // The saved image is expected to be 720x960.
        Assert.Equal(new Vector2(720, 960), Prime31.EtceteraAndroid.getImageSizeAtPath(dated));
        Assert.Equal(ePages.EP_GALLERY_SINGLE, g.Page);
        Assert.Same(GalleryManager.sInst.currentImage, GalleryManager.sInst.mainImage.mainTexture);
        Assert.True(g["flashOverlay"].activeSelf);
    }

    [Fact]
    public void FacebookSharesLogInPostTheTypedMessageWithTheImageAndClose()
    {
        using var g = new Game();
        // The advert share needs no picture and goes back to the title once the typed text is
        // posted.
        g.Do("wait 1", "tap RequestFacebookAdvertShare", "wait 1", "type facebookAdvertPostText Hello there", "tap PostFacebookAdvert", "wait 1");
        Assert.True(g.Logged("Facebook post: Hello there") && g.Logged("Facebook post done: posted"));
        Assert.Equal(ePages.EP_TITLE, g.Page);
        g.ToBarbering();
        g.Do("tap SavePicturePressed", "wait 1", "tap RequestFacebookPictureShare", "wait 1");
        Assert.Equal(ePages.EP_FACEBOOK_PICTURE_SHARE, g.Page);
        g.Do("type facebookPicturePostText My cut", "tap PostFacebookPicture", "wait 1");
        // The picture post carries the saved screenshot, whose byte count the log line must match.
        Assert.True(g.Logged("Facebook post: My cut with an image of " + new FileInfo(BarberManager.defaultScreenshotLocation).Length + " bytes"));
        Assert.Equal(ePages.EP_GALLERY_SINGLE, g.Page);
    }

    [Fact]
    public void TwitterAdvertShareFillsTheLocalisedMessageAndPostsIt()
    {
        using var g = new Game();
        g.Do("wait 1", "tap RequestTwitterAdvertShare", "wait 1");
        // The Twitter advert text is filled in from the localisation key rather than typed.
        string message = Localization.Get("#Title_Screen_Share_MSG");
        Assert.Equal(message, g["twitterAdvertPostText"].GetComponent<UILabel>().text);
        g.Do("tap PostTwitterAdvert", "wait 1");
        Assert.Equal("Twitter post: " + message, g.log.Single(l => l.StartsWith("Twitter post")));
        Assert.Equal(ePages.EP_TITLE, g.Page);
    }

    [Fact]
    public void HomeConfirmedGoesToTheTitleAndCancelGoesBack()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Do("tap ShowHomeConfirm", "wait 1", "tap CancelHomeConfirm", "wait 1");
        Assert.Equal(ePages.EP_BARBER, g.Page);
        g.Do("tap ShowHomeConfirm", "wait 1", "tap GotoHome", "wait 1");
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.False(g["BARBER"].activeSelf);
    }

    [Fact]
    public void BackKeyQuitsOnlyOnTheTitlePage()
    {
        using var g = new Game();
        // Escape on the info page must not quit, but back on the title it does.
        g.Do("wait 1", "tap ShowInfoPage", "wait 1", "key Escape");
        Assert.False(g.Logged("Application.Quit"));
        g.Do("tap PopInfoPage", "wait 1", "key Escape");
        Assert.True(g.Logged("Application.Quit"));
    }

    [Fact]
    public void SoundsPickAVariantSkipWhileTheirFamilyPlaysAndMusicPlaysOneTrack()
    {
        using var g = new Game();
        g.Do("wait 1");
        SoundManager sm = SoundManager.sInst;
        // Asking for SFX_BUBBLING_01 with 3 logs one of three variants, SFX_BUBBLING_01 to 03, so
        // the pattern accepts any of them.
        sm.PlaySound(SoundManager.eSfx.SFX_BUBBLING_01, 3, true);
        Assert.Matches("Sound: SFX_BUBBLING_0[123]$", g.log.Last());
        int lines = g.log.Count;
        // While a variant of the family is still playing, this call must add no log line.
        sm.PlaySound(SoundManager.eSfx.SFX_BUBBLING_01, 3, false);
        Assert.Equal(lines, g.log.Count);
        // A delay of half a second, in samples at 44100 Hz, holds the half-second clip back that long.
        sm.PlaySound(SoundManager.eSfx.SFX_CAPTURE, 0.5f);
        g.Do("wait 0.75");
        Assert.True(sm.sfx[(int)SoundManager.eSfx.SFX_CAPTURE].isPlaying);
        // Only one track plays at a time: starting MUSIC_BARBER on music[1] stops music[0].
        sm.PlayMusic(SoundManager.eMusic.MUSIC_BARBER);
        Assert.False(sm.music[0].isPlaying);
        Assert.True(sm.music[1].isPlaying);
        sm.StopMusic();
        Assert.False(sm.music[1].isPlaying);
    }

    [Fact]
    public void ScreenFlashFollowsItsCurveAndEnds()
    {
        using var g = new Game();
        g.Do("wait 1");
        GameManager.sInst.ScreenFlash();
        g.Do("wait 0.1");
        // The expected alpha is the flash curve sampled at 5 / 60 s out of a 0.5 s flash, a
        // normalised time of about 0.167.
        Assert.Equal(GameManager.sInst.flashAnim.Evaluate(5 / 60f / 0.5f), GameManager.sInst.flashOverlay.alpha, 4);
        // By 0.5 s in total the flash has ended and its overlay is switched off.
        g.Do("wait 0.4");
        Assert.False(GameManager.sInst.flashOverlay.gameObject.activeSelf);
    }

    [Fact]
    public void CamerasStayOffUntilStartUpEndsAndTheViewportFitsItsMarkers()
    {
        using var g = new Game();
        // Before any wait, start-up has not ended, so the 3D camera object is inactive and the
        // NGUI camera disabled.
        Assert.False(CameraManager.sInst.camera3D.gameObject.activeSelf);
        Assert.False(CameraManager.sInst.cameraNGUI.enabled);
        g.Do("wait 1");
        Assert.True(CameraManager.sInst.camera3D.gameObject.activeSelf && CameraManager.sInst.cameraNGUI.enabled);
        // The viewport is 0.6875 of the screen high and starts at 0.15625, leaving 0.15625 above
        // it as well (0.15625 + 0.6875 + 0.15625 = 1).
        Assert.Equal(new Rect(0, 0.15625f, 1, 0.6875f), CameraManager.sInst.camera3D.rect);
        // The orthographic size scales with the viewport height: 2.5 * 0.6875 = 1.71875.
        Assert.Equal(2.5f * 0.6875f, CameraManager.sInst.camera3D.orthographicSize, 4);
    }

    [Fact]
    public void FpsCounterCountsTheFramesOfASecond()
    {
        using var g = new Game();
        g.Do("wait 2.5");
        // After 2.5 s at least one full second has been counted, and the count must be about 60
        // frames.
        Assert.InRange(g["FPS"].GetComponent<FPS>().lastFPS, 59, 61);
    }

    [Fact]
    public void HelpersFullModSmoothLerpAndTheLoggingSwitch()
    {
        using var g = new Game();
        // Unlike C#'s %, which gives -1 for -1 % 5, FullMod wraps negatives into range: -1 gives
        // 4, and 7 gives 2.
        Assert.Equal(4, Global.FullMod(-1, 5));
        Assert.Equal(2, Global.FullMod(7, 5));
        // SmoothLerp must keep 0, 0.5 and 1 fixed, and rounding to five places absorbs float
        // error.
        Assert.Equal(new[] { 0f, 0.5f, 1f }, new[] { 0f, 0.5f, 1f }.Select(x => (float)System.Math.Round(Tools.SmoothLerp(x), 5)));
        Global.debugLogging = false;
        Global.DebugLog("hidden line");
        Global.debugLogging = true;
        Global.DebugLog("shown line");
        Assert.False(g.Logged("hidden line"));
        Assert.True(g.Logged("shown line"));
    }
}
