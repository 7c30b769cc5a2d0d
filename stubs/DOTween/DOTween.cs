// Stand-in for DOTween (DG.Tweening): linear tweens of Vector2 and Vector3, ticked by a hidden "[DOTween]" behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal bool killed;

        // Stops the tween where it is, without completing it.
        public void Kill() => killed = true;

        // Moves one frame on; false once finished.
        internal abstract bool Tick(float deltaTime);
    }

    public abstract class Tweener : Tween { }

    sealed class Tweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly float duration;
        readonly Func<T, T, float, T> lerp;
        T startValue;
        float elapsed = -1;

        internal Tweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override bool Tick(float deltaTime)
        {
            if (elapsed < 0)
            {
                startValue = getter();
                elapsed = 0;
            }
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                setter(lerp(startValue, endValue, elapsed / duration));
                return true;
            }
            setter(endValue);
            onComplete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent ticker;

        /// <summary>
        /// Tweens here move in a straight line from start to end, whereas DOTween eases with
        /// OutQuad unless another ease is set.
        /// </summary>
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new Tweener<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new Tweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));

        static Tweener Add(Tweener tween)
        {
            if (!ticker)
            {
                tweens.Clear();
                ticker = new GameObject("[DOTween]") { hideFlags = HideFlags.HideInHierarchy }.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Tick()
        {
            foreach (var tween in tweens.ToList())
            {
                // A killed tween leaves the list only at the next tick; DOTween also offers
                // delays, pausing and loops, none of which exist here.
                if (tween.killed || !tween.Tick(Time.deltaTime))
                    tweens.Remove(tween);
            }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick();
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
