// Stand-in for DOTween (DG.Tweening), which no registry serves: the tweens the scripts start run
// over their duration in the frame loop, through a hidden behaviour of their own, and stop when
// their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tween
	{
		internal UnityEngine.Object target;
		internal Func<float> get;
		internal Action<float> set;
		internal float from, to, duration, delay, elapsed;
		internal bool begun;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween { }

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return Tweens.Add(t, () => t.localScale.x, v => t.localScale = Vector3.one * v, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return Tweens.Add(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue, duration);
		}

		public static Tweener DOFade(this Material m, float endValue, float duration)
		{
			return Tweens.Add(m, () => m.color.a, v => m.color = new Color(m.color.r, m.color.g, m.color.b, v), endValue, duration);
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return Tweens.Add(g, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), endValue, duration);
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	class Tweens : MonoBehaviour
	{
		static Tweens runner;
		readonly List<Tween> running = new List<Tween>();

		internal static Tweener Add(UnityEngine.Object target, Func<float> get, Action<float> set, float to, float duration)
		{
			if (!runner)
				runner = new GameObject("[DOTween]").AddComponent<Tweens>();
			Tweener t = new Tweener { target = target, get = get, set = set, to = to, duration = duration };
			runner.running.Add(t);
			return t;
		}

		void Update()
		{
			foreach (Tween t in running.ToArray())
			{
				t.elapsed += Time.deltaTime;
				if (!t.target)
					running.Remove(t);
				else if (t.elapsed >= t.delay)
				{
					if (!t.begun)
					{
						t.from = t.get();
						t.begun = true;
					}
					float p = t.duration > 0 ? Math.Min(1, (t.elapsed - t.delay) / t.duration) : 1;
					t.set(t.from + (t.to - t.from) * p);
					if (p >= 1)
					{
						running.Remove(t);
						if (t.onComplete != null)
							t.onComplete();
					}
				}
			}
		}
	}
}
