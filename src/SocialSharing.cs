using UnityEngine;

/// <summary>
/// Base of the platform sharers. A Share call keeps what is shared, so that the Send call that
/// follows the share page knows whether to post the image and where it is.
/// </summary>
public class SocialSharing : MonoBehaviour
{
    protected bool shareWithImage;
    protected string _pathToImage = string.Empty;
    protected const string noImageError = "No image to share at: ";

    public virtual void ShareOnTwitter(bool withImage, string pathToImage = "")
    {
        shareWithImage = withImage;
        _pathToImage = pathToImage;
    }

    public virtual void ShareOnFacebook(bool withImage, string pathToImage = "")
    {
        shareWithImage = withImage;
        _pathToImage = pathToImage;
    }

    // Called when a Facebook post ends, with either an error or the result.
    protected void completionHandler(string error, object result)
    {
        if (error != null)
            Debug.LogError("Facebook post failed: " + error);
        else
            Debug.Log("Facebook post done: " + result);
    }
}
