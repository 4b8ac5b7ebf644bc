// Stand-in for DOTween: a small tween player on game time, driven each frame by a hidden behaviour of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InOutSine }

	public class Tween
	{
		internal float duration, elapsed;
		internal int loops = 1;
		/// <summary>
		/// Tweens default to Linear here, unlike DOTween's OutQuad.
		/// </summary>
		internal Ease ease;
		internal Action begin;
		internal Action<float> apply;
		internal object target;
		bool begun;

		internal float Length => duration * loops;

		public Tween SetEase(Ease value) { ease = value; return this; }
		/// <summary>
		/// Loops of -1 make Length negative, so the tween is dropped at once, unlike DOTween, where
		/// -1 loops forever.
		/// </summary>
		public Tween SetLoops(int value) { loops = value; return this; }
		public Tween SetTarget(object value) { target = value; return this; }
		public Tween Play() => this;

		// Plays the time (a, b] of all loops.
		internal void Run(float a, float b)
		{
			for (int i = 0; i < loops; i++)
				if (i * duration <= b && (i + 1) * duration > a)
					Step(a - i * duration, Math.Min(b - i * duration, duration));
		}

		internal virtual void Step(float a, float b)
		{
			if (!begun)
			{
				begun = true;
				begin?.Invoke();
			}
			float f = duration > 0 ? b / duration : 1;
			apply(ease == Ease.InOutSine ? (1 - MathF.Cos(f * MathF.PI)) / 2 : f);
		}
	}

	public class Sequence : Tween
	{
		readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

		public Sequence Append(Tween tween)
		{
			DOTween.Host.tweens.Remove(tween);
			items.Add((duration, tween));
			duration += tween.Length;
			return this;
		}

		public Sequence AppendCallback(Action callback) => Append(new Tween { apply = f => callback() });

		internal override void Step(float a, float b)
		{
			foreach (var (at, tween) in items)
				if (at <= b && at + tween.Length > a)
					tween.Run(a - at, Math.Min(b - at, tween.Length));
		}
	}

	public static class DOTween
	{
		static DOTweenComponent host;

		internal static DOTweenComponent Host => host != null && Engine.objects.Contains(host.gameObject) ? host : host = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();

		internal static T Add<T>(T tween) where T : Tween
		{
			Host.tweens.Add(tween);
			return tween;
		}

		public static Sequence Sequence() => Add(new Sequence());
		public static void Kill(object target) => Host.tweens.RemoveAll(t => t.target == target);
	}

	public static class ShortcutExtensions
	{
		public static Tween DOScale(this Transform target, float endValue, float duration)
		{
			var from = target.localScale;
			// No target is set here, unlike DOTween shortcuts, so Kill(transform) leaves this
			// tween running.
			return DOTween.Add(new Tween { duration = duration, begin = () => from = target.localScale, apply = f => target.localScale = Vector3.Lerp(from, new Vector3(endValue, endValue, endValue), f) });
		}
	}

	class DOTweenComponent : MonoBehaviour
	{
		internal List<Tween> tweens = new List<Tween>();

		void Update()
		{
			foreach (var tween in tweens.ToList())
			{
				float a = tween.elapsed;
				tween.elapsed = Math.Min(a + Time.deltaTime, tween.Length);
				tween.Run(a, tween.elapsed);
				if (tween.elapsed >= tween.Length)
					tweens.Remove(tween);
			}
		}
	}
}
