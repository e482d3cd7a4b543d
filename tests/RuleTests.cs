/*
 * Checks the rules beneath the player's actions through the same Game driver. It covers how the
 * camera angle turns a photo, what happens with no camera or an unhandled angle, and how each hair
 * tool cuts, combs, regrows or dyes tufts. It also covers the locked and hidden buttons, a refused
 * Facebook login, and the Twitter picture path's missing-file and oversize cases.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ePages = NavigationManager.ePages;

/// <summary>The rules, branches and error paths that the player's actions rest on.</summary>
public class RuleTests
{
    // Camera angle, then where the source pixel (x, y) of a 120x160 frame lands and the photo's size.
    [Theory]
    [InlineData(270, 160, 120, 150, 7)]
    [InlineData(90, 160, 120, 9, 112)]
    public void PhotoIsTurnedByTheCameraAngle(int angle, int width, int height, int x, int y)
    {
        // At 270 degrees the 120x160 frame becomes 160x120, and (7, 9) lands at (160 - 1 - 9, 7) =
        // (150, 7). At 90 degrees it lands at (9, 120 - 1 - 7) = (9, 112).
        using var g = new Game(camera: "120x160:" + angle);
        g.ToCapture();
        g.Do("tap TakePicture");
        Texture2D photo = CaptureManager.sInst.lastCapture;
        Assert.Equal((width, height), (photo.width, photo.height));
        // The pixel with red 7 and green 9 is the source pixel (7, 9), and its flat index converts
        // to x = i % width, y = i / width.
        int i = System.Array.FindIndex(photo.GetPixels32(), c => c.r == 7 && c.g == 9);
        Assert.Equal((x, y), (i % photo.width, i / photo.width));
    }

    [Fact]
    public void AnUnhandledCameraAngleLeavesNoCaptureAndTheHeadsUntouched()
    {
        using var g = new Game(camera: "120x160:180");
        g.ToAvatars();
        Assert.Null(CaptureManager.sInst.lastCapture);
        // An angle of 180 is logged negated as -180, no photo is kept, and the heads get no
        // texture.
        Assert.True(g.Logged("Unhandled camera rotation: -180"));
        Assert.All(AvatarSelector.sInst.faces, f => Assert.Null(f.GetComponent<Renderer>().material.mainTexture));
    }

    [Fact]
    public void WithoutACameraTheTestFaceIsTurnedAsACameraFrame()
    {
        using var g = new Game();
        g.ToCapture();
        g.Do("tap TakePicture");
        // With no camera a test face stands in, and it comes out 80x60 after being turned like a
        // camera frame.
        Assert.Equal((80, 60), (CaptureManager.sInst.lastCapture.width, CaptureManager.sInst.lastCapture.height));
        Assert.True(g.Logged("Using test face"));
    }

    [Fact]
    public void OnAndroidAMissingCameraShowsNoRefusal()
    {
        using var g = new Game();
        g.ToCapture();
        g.Do("wait 0.5");
        // The camera is marked failed, yet the page stays on capture because no refusal popup is
        // shown here.
        Assert.True(CaptureManager.sInst.GetComponent<DeviceCamera>().camFailed);
        Assert.Equal(ePages.EP_CAPTURE, g.Page);
    }

    [Fact]
    public void LeavingTheCapturePageForHomeTurnsTheCameraOff()
    {
        using var g = new Game(camera: "120x160:0");
        g.ToCapture();
        var feed = (WebCamTexture)g["targetTex"].GetComponent<UITexture>().mainTexture;
        Assert.True(feed.isPlaying);
        g.Do("tap ShowHomeConfirm", "wait 1", "tap GotoHome", "wait 1");
        Assert.Equal(ePages.EP_TITLE, g.Page);
        Assert.False(feed.isPlaying);
    }

    [Fact]
    public void ScissorsCutOnlyTheTipAndNeverTheRootWhereClippersCutFromAnyTuftUp()
    {
        using var g = new Game();
        g.ToBarbering();
        Folicle f = g.Tufts[0].parentFolicle;
        // On this follicle tuft 3 is the tip. Scissors (false) cannot cut tuft 1 while 3 is still
        // there, then cut 3, 2 and 1 in turn, but never the root 0.
        Assert.False(f.ChopHair(1, false));
        Assert.True(f.ChopHair(3, false));
        Assert.True(f.ChopHair(2, false));
        Assert.True(f.ChopHair(1, false));
        Assert.False(f.ChopHair(0, false));
        // Tuft 1 is already gone, so the clippers fail on it, while cutting from the root 0 clears
        // the whole follicle.
        Assert.False(f.ChopHair(1, true));
        Assert.True(f.ChopHair(0, true));
        Assert.Empty(f.GetComponentsInChildren<Tuft>());
    }

    [Fact]
    public void ClippersDraggedLowCutWholeTuftsFromTheTouchedOneUp()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Stroke("Clippers", 0.1f);
        // A low clippers stroke cuts from roots up, so root tufts (index 0) end on the floor and
        // at most 10 of 20 tufts remain.
        Assert.Contains(ToolManager.sInst.barbersFloor.GetComponentsInChildren<Tuft>(), t => t.index == 0);
        Assert.True(g.Tufts.Length <= 10);
    }

    [Fact]
    public void CombTurnsTuftsAlongTheDrag()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Stroke("Comb", 0.1f);
        // A drag to the right turns the roots toward -90 degrees, and the tufts above follow them.
        Assert.Contains(g.Tufts, t => t.index == 0 && t.targetAngle < -20 && t.currentAngle < -20);
        Assert.Contains(g.Tufts, t => t.index == 2 && t.targetAngle < -20);
    }

    [Fact]
    public void GrowerRegrowsCutTuftsOneAtATime()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Stroke("Clippers", 0.1f);
        int cut = g.Tufts.Length;
        // The wait lets the cut tufts fall away before the grower stroke.
        g.Do("wait 3");
        g.Stroke("Grower", 0);
        Assert.True(g.Tufts.Length > cut);
        // A regrown tuft starts smaller than its full size and grows from there.
        Assert.Contains(g.Tufts, t => t.tuftSprite.transform.localScale.x < t.size);
    }

    [Fact]
    public void DyeTintsTheTouchedTuftsTowardItsColour()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Stroke("Colour2", 0.3f);
        Tuft dyed = g.Tufts.First(t => t.hairCol != Color.white);
        // Colour2 must tint the tuft more blue than red, and the sprite's material must show the
        // same colour.
        Assert.True(dyed.hairCol.b > dyed.hairCol.r);
        Assert.Equal(dyed.hairCol, dyed.tuftSprite.GetComponent<Renderer>().material.color);
        Assert.True(g.Logged("Sound: SFX_HAIRSPRAY"));
    }

    [Fact]
    public void ALockedOrHiddenButtonDoesNothing()
    {
        using var g = new Game();
        g.ToAvatars();
        // Before a head is selected, save and home are locked or hidden and Nothing matches no
        // button, so no PNG appears and the page stays on the barber.
        g.Do("tap SavePicturePressed", "tap GotoHome", "tap Nothing");
        Assert.Empty(Directory.GetFiles(g.data, "*.png"));
        Assert.Equal(ePages.EP_BARBER, g.Page);
    }

    [Fact]
    public void ARefusedFacebookLoginShowsThePopup()
    {
        using var g = new Game("en_GB.UTF-8", null, "--refuse-login");
        g.Do("wait 1", "tap RequestFacebookAdvertShare", "wait 1");
        Assert.Equal(ePages.EP_POPUPBOX, g.Page);
        Assert.Equal("Facebook login failed", g["popupBoxTitle"].GetComponent<UILabel>().text);
    }

    [Fact]
    public void ATwitterPictureWithoutItsFileIsNotPostedAndAnOversizedOneIsScaledTo2048()
    {
        using var g = new Game();
        g.ToBarbering();
        g.Do("tap SavePicturePressed", "wait 1", "tap RequestTwitterPictureShare", "wait 1");
        File.Delete(BarberManager.defaultScreenshotLocation);
        g.Do("tap PostTwitterPicture", "wait 1");
        Assert.False(g.Logged("Twitter post"));
        // A 3000x1000 image is scaled to 2048 wide, and its height becomes 1000 * 2048 / 3000 =
        // 682.67, kept as 682.
        File.Copy(g.Image(3000, 1000), BarberManager.defaultScreenshotLocation);
        g.Do("tap RequestTwitterPictureShare", "wait 1", "tap PostTwitterPicture");
        Assert.Equal(new Vector2(2048, 682), Prime31.EtceteraAndroid.getImageSizeAtPath(BarberManager.defaultScreenshotLocation));
        Assert.True(g.Logged("Twitter post: " + Localization.Get("#Gallery_Share_MSG") + " with an image of"));
    }
}
