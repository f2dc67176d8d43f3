// Stand-in for DOTween's DG.Tweening shortcut extensions (DOFade, DOColor, DOMove, DOScale, DOKill...) (package stand-in; see README).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return a + (b - a) * f;
        }

        private static Color Lerp(Color a, Color b, float f)
        {
            return a + (b - a) * f;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration, Lerp);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Lerp);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.position, x => target.position = x, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, Lerp);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        private static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }
    }
}
