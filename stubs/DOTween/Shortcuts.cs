// Stand-in for DOTween's shortcut extensions on Transform, RectTransform, CanvasGroup and UI graphics.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Add(new PunchTweener(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity));
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Add(new PunchTweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, LerpUnclamped));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.Round(v.y) : v.y), new Vector2(0f, endValue), duration, LerpUnclamped));
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Mathf.LerpUnclamped));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            // Each step writes the start colour's red, green and blue back with the new alpha. A
            // colour tint changed during the fade is overwritten, unlike DOTween, whose alpha-only
            // fade reads the current colour each step.
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(target, () => target.color,
                v => target.color = v, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) => new Color(a.r, a.g, a.b, Mathf.LerpUnclamped(a.a, b.a, t))));
        }

        static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.LerpUnclamped(a.x, b.x, t), Mathf.LerpUnclamped(a.y, b.y, t));
        }
    }
}
