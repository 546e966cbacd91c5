// Stand-in for DOTween (DG.Tweening): tweens and sequences that really move their values. They advance on
// scaled time, or on unscaled time after SetUpdate(true) (Engine.Step calls DOTween.Update), and die quietly
// when their target is destroyed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of DOTween's eases exist here, and any value the switch in Easing does not list
    /// falls back to OutQuad.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutCubic,
        OutBack,
        OutElastic,
        InBounce,
        OutBounce
    }

    public abstract class Tween
    {
        internal float m_Delay;
        internal float m_Duration;
        internal float m_Elapsed;
        internal Ease m_Ease = Ease.OutQuad;
        internal float m_Overshoot = 1.70158f;
        internal TweenCallback m_OnComplete;
        internal object m_Target;
        internal bool m_Active = true;
        internal bool m_Complete;
        internal bool m_Started;
        internal bool m_InSequence;
        internal bool m_IndependentUpdate;

        internal virtual float FullDuration
        {
            get { return m_Delay + m_Duration; }
        }

        internal bool TargetGone
        {
            get { return m_Target is UnityEngine.Object o && o == null; }
        }

        /// <summary>
        /// Places the tween at a time since it began, counting its delay; the start value is taken when the delay ends.
        /// </summary>
        internal virtual void Goto(float elapsed)
        {
            m_Elapsed = elapsed;
            if (elapsed < m_Delay || TargetGone)
                return;
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            float p = m_Duration > 0f ? Mathf.Clamp01((elapsed - m_Delay) / m_Duration) : 1f;
            Apply(p, Easing.Evaluate(m_Ease, p, m_Overshoot));
        }

        internal abstract void Begin();

        internal abstract void Apply(float linear, float eased);

        internal void Advance(float dt)
        {
            Goto(m_Elapsed + dt);
            if (m_Elapsed >= FullDuration)
                Complete();
        }

        internal void Complete()
        {
            if (m_Complete)
                return;
            m_Complete = true;
            m_Active = false;
            if (m_OnComplete != null && !TargetGone)
            {
                try
                {
                    m_OnComplete();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class PunchTweener : Tweener
    {
        readonly Func<Vector3> m_Getter;
        readonly Action<Vector3> m_Setter;
        readonly Vector3 m_Punch;
        readonly int m_Vibrato;
        readonly float m_Elasticity;
        Vector3 m_Start;

        public PunchTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_Punch = punch;
            m_Duration = duration;
            m_Vibrato = Mathf.Max(1, vibrato);
            m_Elasticity = Mathf.Clamp01(elasticity);
        }

        internal override void Begin()
        {
            m_Start = m_Getter();
        }

        /// <summary>
        /// Decaying oscillations around the start that end on it; elasticity scales the swings past the start.
        /// </summary>
        internal override void Apply(float linear, float eased)
        {
            float wave = (1f - linear) * Mathf.Sin(linear * m_Vibrato * Mathf.PI);
            if (wave < 0f)
                wave *= m_Elasticity;
            m_Setter(linear >= 1f ? m_Start : m_Start + m_Punch * wave);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<Tween, float>> m_Items = new List<KeyValuePair<Tween, float>>();

        /// <summary>
        /// The tween plays after the ones appended before it; its own delay counts inside its place.
        /// </summary>
        public Sequence Append(Tween t)
        {
            t.m_InSequence = true;
            m_Items.Add(new KeyValuePair<Tween, float>(t, m_Duration));
            m_Duration += t.FullDuration;
            return this;
        }

        /// <summary>
        /// Time maps straight onto the children with no easing of the sequence itself, so SetEase
        /// on a Sequence does nothing here, while DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Goto(float elapsed)
        {
            m_Elapsed = elapsed;
            float local = elapsed - m_Delay;
            foreach (KeyValuePair<Tween, float> item in m_Items)
            {
                Tween t = item.Key;
                if (local < item.Value || t.m_Complete || !t.m_Active)
                    continue;
                t.Goto(local - item.Value);
                if (local - item.Value >= t.FullDuration)
                    t.Complete();
            }
        }

        internal override void Begin() { }

        internal override void Apply(float linear, float eased) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_Tweens.Add(t);
            return t;
        }

        public static int KillAll(bool complete = false)
        {
            int count = s_Tweens.Count;
            foreach (Tween t in s_Tweens.ToArray())
                t.Kill(complete);
            s_Tweens.Clear();
            return count;
        }

        internal static void Update(float dt, float unscaledDt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_InSequence)
                    continue;
                if (t.TargetGone)
                {
                    t.m_Active = false;
                    continue;
                }
                t.Advance(t.m_IndependentUpdate ? unscaledDt : dt);
            }
            s_Tweens.RemoveAll(t => !t.m_Active || t.m_InSequence);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.m_Ease = ease;
            t.m_Overshoot = overshoot;
            return t;
        }

        /// <summary>
        /// An independent tween ignores Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// With complete the tween jumps to its end and calls OnComplete; otherwise it just stops. A null tween is
        /// ignored, as in DOTween.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_Active)
                return;
            if (complete)
            {
                t.Goto(t.FullDuration);
                t.Complete();
            }
            t.m_Active = false;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween m_Tween;
            public WaitForTween(Tween t) { m_Tween = t; }
            public override bool keepWaiting { get { return m_Tween.m_Active && !m_Tween.m_Complete; } }
        }
    }

    static class Easing
    {
        public static float Evaluate(Ease ease, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.OutCubic: return 1f - Mathf.Pow(1f - t, 3f);
                case Ease.OutBack: return 1f + (overshoot + 1f) * Mathf.Pow(t - 1f, 3f) + overshoot * Mathf.Pow(t - 1f, 2f);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f)
                        return t <= 0f ? 0f : 1f;
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
                return n * t * t;
            if (t < 2f / d)
                return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d)
                return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These option structs are empty, unlike DOTween's, which carry settings such as snapping,
    /// axis constraints or alpha-only fading.
    /// </summary>
    public struct VectorOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// A tween between the getter's value when it starts and an end value.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> m_Getter;
        readonly Action<T1> m_Setter;
        readonly T1 m_End;
        readonly Func<T1, T1, float, T1> m_Lerp;
        T1 m_Start;

        internal TweenerCore(object target, Func<T1> getter, Action<T1> setter, T1 end, float duration, Func<T1, T1, float, T1> lerp)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Duration = duration;
            m_Lerp = lerp;
        }

        internal override void Begin()
        {
            m_Start = m_Getter();
        }

        internal override void Apply(float linear, float eased)
        {
            m_Setter(linear >= 1f ? m_End : m_Lerp(m_Start, m_End, eased));
        }
    }
}
