// Stands in for DOTween (DG.Tweening): float tweens on game time, advanced by the stand-in's loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void DOSetter<in T>(T pNewValue);

	public delegate void TweenCallback();

	public class Tween
	{
		internal UnityEngine.Object target;
		internal Func<float> getStart;
		internal float start;
		internal float end;
		internal float duration;
		internal float delay;
		internal float elapsed;
		internal bool started;
		internal DOSetter<float> setter;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween
	{
	}

	public static class DOTween
	{
		static List<Tween> tweens = new List<Tween>();

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Add(new Tweener { setter = setter, start = startValue, end = endValue, duration = duration });
		}

		internal static Tweener Add(Tweener tween)
		{
			tweens.Add(tween);
			return tween;
		}

		public static int KillAll()
		{
			int count = tweens.Count;
			tweens.Clear();
			return count;
		}

		internal static void Tick(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				// A tween whose target was destroyed is dropped, as DOTween's safe mode does.
				if (!ReferenceEquals(t.target, null) && t.target == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += dt;
				if (t.elapsed < t.delay)
				{
					continue;
				}
				if (!t.started)
				{
					t.started = true;
					if (t.getStart != null)
					{
						t.start = t.getStart();
					}
				}
				float p = t.duration > 0f ? Mathf.Min(1f, (t.elapsed - t.delay) / t.duration) : 1f;
				// DOTween's default ease, OutQuad.
				float eased = p * (2f - p);
				t.setter(t.start + (t.end - t.start) * eased);
				if (p >= 1f)
				{
					tweens.Remove(t);
					if (t.onComplete != null)
					{
						t.onComplete();
					}
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		// Fades from the alpha the text has when the tween starts (after any delay).
		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			Tweener tween = DOTween.Add(new Tweener { target = target, end = endValue, duration = duration });
			tween.getStart = () => target.color.a;
			tween.setter = a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			};
			return tween;
		}
	}
}
