/*
 * Android side of the Twitter and Facebook sharing calls. A share request first checks login; when
 * logged out it starts a login and returns, and the handlers added in Start open the share page
 * once login succeeds, or show a popup if Facebook login fails. shareWithImage decides which share
 * page opens. SendTwitterMessage and SendFacebookMessage do the posting, first shrinking the image
 * at _pathToImage so neither side exceeds 2048 pixels.
 */
using UnityEngine;
using System.IO;

public class SocialSharing_Android : SocialSharing
{
    public SocialSharing_Android()
    {
    }

    // Use this for initialization
    void Start()
    {
        Prime31.TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");
        Prime31.FacebookAndroid.init(true);
        Prime31.FacebookManager.sessionOpenedEvent += ShowFacebookShareBox;
        Prime31.FacebookManager.loginFailedEvent += FailedFacebookLogin;
        Prime31.TwitterManager.loginSucceededEvent += ShowTwitterShareBox;

    }

    /// <summary>
    /// These events are reached through the manager types rather than an instance, so without
    /// removing the handlers a destroyed component would still be called on later logins.
    /// </summary>
    void OnDestroy()
    {
        Prime31.FacebookManager.sessionOpenedEvent -= ShowFacebookShareBox;
        Prime31.FacebookManager.loginFailedEvent -= FailedFacebookLogin;
        Prime31.TwitterManager.loginSucceededEvent -= ShowTwitterShareBox;
    }

    public override void ShareOnTwitter(bool withImage, string pathToImage = "")
    {
        base.ShareOnTwitter(withImage, pathToImage);

        // When logged out, sharing continues only after loginSucceededEvent fires
        // ShowTwitterShareBox, as wired in Start.
        if (!Prime31.TwitterAndroid.isLoggedIn())
        {
            Prime31.TwitterAndroid.showLoginDialog(false);
            return;
        }
        // Show sharebox
        ShowTwitterShareBox("Some message");
    }

    public void SendTwitterMessage(string msg)
    {
        // With an image, a missing file ends the call silently and nothing is posted; without one,
        // only the text is sent.
        if (shareWithImage)
        {
            if (!File.Exists(_pathToImage))
                return;

            ResizeImageIfTooBig();

            byte[] imageData = File.ReadAllBytes(_pathToImage);

            Prime31.TwitterAndroid.postStatusUpdate(msg, imageData);
        }
        else
            Prime31.TwitterAndroid.postStatusUpdate(msg);
    }

    /// <summary>
    /// Scales uniformly so both sides fit in 2048: 4096x1024 becomes 2048x512 (scale 0.5), and
    /// 1000x3000 becomes about 683x2048 (scale 0.683). The y check runs after the x shrink and can
    /// only shrink further, so x stays in bounds. The file is left alone when no shrink was needed.
    /// </summary>
    public void ResizeImageIfTooBig()
    {
        var currentImageSize = Prime31.EtceteraAndroid.getImageSizeAtPath(_pathToImage);
        var maxAllowedSize = new Vector2(2048, 2048);
        var newSize = currentImageSize;
        if (newSize.x > maxAllowedSize.x)
            newSize *= maxAllowedSize.x / newSize.x;
        if (newSize.y > maxAllowedSize.y)
            newSize *= maxAllowedSize.y / newSize.y;

        var scale = newSize.x / currentImageSize.x;

        if (newSize != currentImageSize)
        {
            Prime31.EtceteraAndroid.scaleImageAtPath(_pathToImage, scale);
        }
    }

    public override void ShareOnFacebook(bool withImage, string pathToImage = "")
    {
        base.ShareOnFacebook(withImage, pathToImage);

        // Login asks for publish_actions; success raises sessionOpenedEvent, which opens the share
        // page through ShowFacebookShareBox, and failure raises loginFailedEvent.
        if (!Prime31.FacebookAndroid.isSessionValid())
        {
            string[] requiredPermissions = new string[] { "publish_actions" };
            Prime31.FacebookAndroid.loginWithPublishPermissions(requiredPermissions);
            return;
        }

        Debug.Log("showing share box");
        ShowFacebookShareBox();
    }

    public void SendFacebookMessage(string msg)
    {
        if (shareWithImage)
        {
            if (!File.Exists(_pathToImage))
            {
                Debug.LogError(noImageError + _pathToImage);
                return;
            }

            ResizeImageIfTooBig();

            byte[] imageData = File.ReadAllBytes(_pathToImage);
            Prime31.Facebook.instance.debugRequests = true;

            Prime31.Facebook.instance.postImage(imageData, msg, completionHandler);
        }
        else
            Prime31.Facebook.instance.postMessage(msg, completionHandler);
    }

    void ShowFacebookShareBox()
    {
        Prime31.Utils.logObject(Prime31.FacebookAndroid.getSessionPermissions());
        if (shareWithImage)
            NavigationManager.sInst.ShowFacebookPicturePage();
        else
            NavigationManager.sInst.ShowFacebookAdvertPage();
    }

    void FailedFacebookLogin(Prime31.P31Error error)
    {
        NavigationManager.sInst.PushPopupBox(Localization.Get("#Sharing_FacebookLoginFailedTitle"), Localization.Get("#Sharing_FacebookLoginFailedBody"));
    }

    void ShowTwitterShareBox(string message)
    {
        if (shareWithImage)
            NavigationManager.sInst.ShowTwitterPicturePage();
        else
            NavigationManager.sInst.ShowTwitterAdvertPage();
    }
}
