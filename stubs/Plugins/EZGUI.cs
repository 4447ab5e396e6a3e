// Stand-in for EZ GUI: UI panels, sprites and the EZAnimation tweens. Nothing is drawn, and an
// animation sets its end value at once.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool isShowing;

	public void BringIn()
	{
		this.isShowing = true;
	}

	public void Dismiss()
	{
		this.isShowing = false;
	}
}

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public bool hidden;

	public void Hide(bool hide)
	{
		this.hidden = hide;
	}
}

public class Sprite : SpriteRoot
{
}

public class EZAnimation
{
	public enum ANIM_MODE
	{
		To,
		By,
		FromTo
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public static Interpolator linear = (t, s, d, dur) => s + d * t / dur;
	public static Interpolator sinusInOut = (t, s, d, dur) => s - d / 2 * ((float)Math.Cos(Math.PI * t / dur) - 1);
	public static Interpolator expIn = (t, s, d, dur) => t == 0 ? s : s + d * (float)Math.Pow(2, 10 * (t / dur - 1));

	public bool UpdateWhenPaused = true;
	public bool running = true;

	public void End()
	{
		this.running = false;
	}

	internal static EZAnimation Done()
	{
		return new EZAnimation { running = false };
	}
}

public static class AnimatePosition
{
	public static EZAnimation Do(GameObject go, EZAnimation.ANIM_MODE mode, Vector3 value, EZAnimation.Interpolator ease, float duration)
	{
		go.transform.position = mode == EZAnimation.ANIM_MODE.By ? go.transform.position + value : value;
		return EZAnimation.Done();
	}

	public static EZAnimation Do(GameObject go, EZAnimation.ANIM_MODE mode, Vector3 from, Vector3 to, EZAnimation.Interpolator ease, float duration)
	{
		go.transform.position = to;
		return EZAnimation.Done();
	}
}

public static class AnimateRotation
{
	public static EZAnimation Do(GameObject go, EZAnimation.ANIM_MODE mode, Vector3 to, EZAnimation.Interpolator ease, float duration)
	{
		return Do(go, mode, go.transform.rotation.eulerAngles, to, ease, duration);
	}

	/// <summary>
	/// A negative duration loops until End.
	/// </summary>
	public static EZAnimation Do(GameObject go, EZAnimation.ANIM_MODE mode, Vector3 from, Vector3 to, EZAnimation.Interpolator ease, float duration)
	{
		go.transform.rotation = Quaternion.Euler(to);
		// The loop runs no frames in this stub: the rotation jumps to the end angle once, and the
		// returned animation only stays marked running until End is called.
		return duration < 0 ? new EZAnimation() : EZAnimation.Done();
	}
}

public static class FadeSprite
{
	public static EZAnimation Do(SpriteRoot sprite, EZAnimation.ANIM_MODE mode, Color value, EZAnimation.Interpolator ease, float duration)
	{
		sprite.color = mode == EZAnimation.ANIM_MODE.By ? sprite.color + value : value;
		return EZAnimation.Done();
	}

	public static EZAnimation Do(SpriteRoot sprite, EZAnimation.ANIM_MODE mode, Color from, Color to, EZAnimation.Interpolator ease, float duration)
	{
		sprite.color = to;
		return EZAnimation.Done();
	}
}

/// <summary>
/// A shake ends where it started.
/// </summary>
public static class ShakeRotation
{
	public static EZAnimation Do(GameObject go, Vector3 magnitude, float oscillations, float duration)
	{
		return EZAnimation.Done();
	}
}

/// <summary>
/// A crash wobble ends where it started.
/// </summary>
public static class SmoothCrash
{
	public static EZAnimation Do(GameObject go, Vector3 magnitude, Vector3 oscillations, float duration, float damping)
	{
		return EZAnimation.Done();
	}
}
