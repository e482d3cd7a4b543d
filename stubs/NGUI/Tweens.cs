// Stand-in for NGUI's tweens: each runs over its duration while enabled and switches itself off at the end.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    int sign = 1;

    public Direction direction { get { return sign > 0 ? Direction.Forward : Direction.Reverse; } }

    void Update()
    {
        // The factor moves linearly by deltaTime over duration and stops at either end. NGUI's
        // UITweener has an animation curve, a delay and Loop or PingPong styles; this stub has
        // none of these, so each tween here plays once.
        tweenFactor = Mathf.Clamp01(duration > 0f ? tweenFactor + sign * Time.deltaTime / duration : (sign > 0 ? 1f : 0f));
        OnUpdate(tweenFactor);
        if (sign > 0 ? tweenFactor >= 1f : tweenFactor <= 0f) enabled = false;
    }

    public void Play(bool forward)
    {
        sign = forward ? 1 : -1;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        tweenFactor = sign > 0 ? 0f : 1f;
        OnUpdate(tweenFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 0f, to = 1f;

    protected override void OnUpdate(float factor)
    {
        float value = from + (to - from) * factor;
        if (GetComponent<UIPanel>()) GetComponent<UIPanel>().alpha = value;
        else if (GetComponent<UIWidget>()) GetComponent<UIWidget>().alpha = value;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor)
    {
        Vector3 e = from + (to - from) * factor;
        transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void OnUpdate(float factor) { GetComponent<UIWidget>().color = Color.Lerp(from, to, factor); }
}

/// <summary>A click on its object plays the tweens of tweenTarget in playDirection.</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public Direction playDirection = Direction.Forward;

    void OnClick()
    {
        if (!enabled || !tweenTarget) return;
        foreach (UITweener tw in tweenTarget.GetComponents<UITweener>())
            tw.Play(playDirection == Direction.Toggle ? tw.direction != Direction.Forward : playDirection == Direction.Forward);
    }
}
