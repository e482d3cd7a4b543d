// Stand-in for the Prime31 plug-ins (Facebook, Twitter, Etcetera): sign-in opens at once, posts are printed, gallery and image calls work on files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class P31Error
    {
        public string message;

        public override string ToString() { return message; }
    }

    public static class Utils
    {
        /// <summary>Set by the player's --refuse-login: every login fails.</summary>
        public static bool refuseLogin;

        public static void logObject(object obj)
        {
            Debug.Log(obj is System.Collections.IEnumerable e && !(obj is string) ? string.Join(", ", e.Cast<object>()) : "" + obj);
        }
    }

    public static class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<string> loginFailedEvent;

        internal static void Login(bool refused)
        {
            if (refused) loginFailedEvent?.Invoke("login refused");
            else loginSucceededEvent?.Invoke("player");
        }
    }

    public static class TwitterAndroid
    {
        static bool loggedIn;

        public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme) { }

        public static bool isLoggedIn() { return loggedIn; }

        /// <summary>
        /// No dialog opens here: the logged-in flag is set and the success or failure event fires
        /// before this call returns, where the real plug-in answers only after the user has signed
        /// in.
        /// </summary>
        public static void showLoginDialog(bool useExternalBrowserForAuthentication)
        {
            Debug.Log("Twitter login" + (Utils.refuseLogin ? " refused" : ""));
            loggedIn = !Utils.refuseLogin;
            TwitterManager.Login(Utils.refuseLogin);
        }

        public static void postStatusUpdate(string status)
        {
            Debug.Log("Twitter post: " + status);
        }

        public static void postStatusUpdate(string status, byte[] image)
        {
            Debug.Log("Twitter post: " + status + " with an image of " + image.Length + " bytes");
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;

        internal static void Login(bool refused)
        {
            if (refused) loginFailedEvent?.Invoke(new P31Error { message = "login refused" });
            else sessionOpenedEvent?.Invoke();
        }
    }

    public static class FacebookAndroid
    {
        static List<object> permissions = new List<object>();

        public static void init(bool printDebugOutput) { }

        public static bool isSessionValid() { return permissions.Count > 0; }

        public static List<object> getSessionPermissions() { return permissions; }

        public static void loginWithPublishPermissions(string[] requiredPermissions)
        {
            Debug.Log("Facebook login" + (Utils.refuseLogin ? " refused" : ""));
            if (!Utils.refuseLogin) permissions = new List<object>(requiredPermissions);
            FacebookManager.Login(Utils.refuseLogin);
        }
    }

    public class Facebook
    {
        public static Facebook instance = new Facebook();
        public bool debugRequests;

        /// <summary>
        /// The handler runs at once, before postMessage returns, with a null error and a fixed
        /// result, and nothing is sent over the network as the real call does.
        /// </summary>
        public void postMessage(string message, Action<string, object> completionHandler)
        {
            Debug.Log("Facebook post: " + message);
            completionHandler(null, "posted");
        }

        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            Debug.Log("Facebook post: " + message + " with an image of " + image.Length + " bytes");
            completionHandler(null, "posted");
        }
    }

    public static class EtceteraAndroid
    {
        /// <summary>Copies the file into persistentDataPath/Gallery.</summary>
        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            if (!File.Exists(pathToPhoto)) return false;
            string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
            Directory.CreateDirectory(gallery);
            File.Copy(pathToPhoto, Path.Combine(gallery, Path.GetFileName(pathToPhoto)), true);
            Debug.Log("Saved to the gallery: " + title);
            return true;
        }

        static Texture2D Read(string path)
        {
            var tex = new Texture2D(1, 1);
            tex.LoadImage(File.ReadAllBytes(path));
            return tex;
        }

        public static Vector2 getImageSizeAtPath(string filePath)
        {
            Texture2D tex = Read(filePath);
            return new Vector2(tex.width, tex.height);
        }

        /// <summary>Rescales the PNG in place, taking the nearest pixel.</summary>
        public static void scaleImageAtPath(string filePath, float scale)
        {
            Texture2D src = Read(filePath);
            int w = Math.Max(1, (int)(src.width * scale)), h = Math.Max(1, (int)(src.height * scale));
            Color32[] from = src.GetPixels32(), to = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    to[y * w + x] = from[Math.Min(src.height - 1, (int)(y / scale)) * src.width + Math.Min(src.width - 1, (int)(x / scale))];
            var dest = new Texture2D(w, h);
            dest.SetPixels32(to);
            File.WriteAllBytes(filePath, dest.EncodeToPNG());
            Debug.Log("Scaled " + filePath + " to " + w + " x " + h);
        }
    }
}
