// Stand-in for NGUI (a UI library kept as source in the game): widgets, panel, button, input, scroll view and events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public void UpdateAnchors() { }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UISprite : UIWidget { }

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

/// <summary>Its value is the text of the UILabel on the same object.</summary>
public class UIInput : MonoBehaviour
{
    public string value
    {
        get { return GetComponent<UILabel>().text; }
        set { GetComponent<UILabel>().text = value; }
    }
}

public class EventDelegate
{
    public delegate void Callback();
    Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public static void Add(List<EventDelegate> list, Callback call) { list.Add(new EventDelegate(call)); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}

/// <summary>A click runs onClick while the button is enabled.</summary>
public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = Color.white;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>Moves along x with a drag, at the scale of the camera that draws its layer.</summary>
public class UIScrollView : MonoBehaviour
{
    Vector3 startPosition;

    void Awake() { startPosition = transform.localPosition; }

    public void ResetPosition() { transform.localPosition = startPosition; }

    public void Drag(Vector2 delta)
    {
        if (!enabled) return;
        Camera cam = UICenterOnChild.CameraFor(gameObject);
        float unitsPerPixel = cam ? 2f * cam.orthographicSize / (cam.rect.height * Screen.height) : 1f;
        transform.position += new Vector3(delta.x * unitsPerPixel, 0f, 0f);
    }

    /// <summary>Letting go of a drag centres the nearest child where a UICenterOnChild is on.</summary>
    public void Press(bool pressed)
    {
        UICenterOnChild center = GetComponent<UICenterOnChild>();
        if (!pressed && enabled && center && center.enabled) center.Recenter();
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnPress(bool pressed) { if (scrollView) scrollView.Press(pressed); }

    void OnDrag(Vector2 delta) { if (scrollView) scrollView.Drag(delta); }
}

/// <summary>Centres the active child nearest the middle of its camera's view, along x.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    void OnEnable() { Recenter(); }

    public static Camera CameraFor(GameObject go)
    {
        return Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << go.layer)) != 0);
    }

    public void Recenter()
    {
        Camera cam = CameraFor(gameObject);
        Vector3 middle = cam ? cam.transform.position : Vector3.zero;
        Transform best = null;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            if (best == null || Mathf.Abs(child.position.x - middle.x) < Mathf.Abs(best.position.x - middle.x)) best = child;
        }
        if (best == null) return;
        transform.position += new Vector3(middle.x - best.position.x, 0f, 0f);
        centeredObject = best.gameObject;
    }
}
