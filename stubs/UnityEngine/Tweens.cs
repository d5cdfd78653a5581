// Stand-in for the tween components: a tween plays from its start to its end over its duration,
// after its delay, on unscaled time, and disables itself when done.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut }

    public Method method = Method.Linear;
    public float delay;
    public float duration = 1f;

    float factor;
    float direction = 1f;
    float delayLeft;
    bool playing;

    public void PlayForward() { Play(1f); }

    public void PlayReverse() { Play(-1f); }

    /// <summary>
    /// Plays one pass toward the given end; this stub has no loop or ping-pong styles and no finish
    /// callbacks, which the library's tweens offer.
    /// </summary>
    void Play(float towards)
    {
        direction = towards;
        delayLeft = delay;
        playing = true;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = direction > 0 ? 0f : 1f;
        Sample(Ease(factor));
    }

    void Update()
    {
        if (!playing)
            return;
        float dt = Time.unscaledDeltaTime;
        if (delayLeft > 0)
        {
            delayLeft -= dt;
            return;
        }
        factor = Mathf.Clamp01(factor + direction * dt / Math.Max(duration, 1e-4f));
        Sample(Ease(factor));
        if (factor >= 1f || factor <= 0f)
        {
            playing = false;
            enabled = false;
        }
    }

    float Ease(float t)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - (float)Math.Sin(0.5 * Math.PI * (1f - t));
            case Method.EaseOut: return (float)Math.Sin(0.5 * Math.PI * t);
            default: return t;
        }
    }

    protected abstract void Sample(float t);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float t) { transform.localScale = from * (1f - t) + to * t; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) { transform.localPosition = from * (1f - t) + to * t; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) { transform.rotation = Quaternion.Euler(from * (1f - t) + to * t); }
}
