// Stand-in for Xamarin.Forms: animations, which with no screen to draw on end at their final values at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface IAnimatable
    {
        void BatchBegin();
        void BatchCommit();
    }

    public class Animation : IEnumerable
    {
        readonly List<(double Begin, double Finish, Animation Child)> _children = new List<(double, double, Animation)>();
        readonly Action<double> _step;
        readonly double _start, _end;
        readonly Action _finished;

        public Animation() : this(null) { }

        public Animation(Action<double> callback, double start = 0.0f, double end = 1.0f, Easing easing = null, Action finished = null)
        {
            _step = callback;
            _start = start;
            _end = end;
            _finished = finished;
        }

        public void Add(double beginAt, double finishAt, Animation animation)
        {
            if (beginAt < 0 || beginAt > 1) throw new ArgumentOutOfRangeException(nameof(beginAt));
            if (finishAt < 0 || finishAt > 1) throw new ArgumentOutOfRangeException(nameof(finishAt));
            if (finishAt <= beginAt) throw new ArgumentException("finishAt must be greater than beginAt");
            _children.Add((beginAt, finishAt, animation));
        }

        public Animation Insert(double beginAt, double finishAt, Animation animation) { Add(beginAt, finishAt, animation); return this; }
        public Animation WithConcurrent(Animation animation, double beginAt = 0.0f, double finishAt = 1.0f) { Add(beginAt, finishAt, animation); return this; }

        public Animation WithConcurrent(Action<double> callback, double start = 0.0f, double end = 1.0f, Easing easing = null, double beginAt = 0.0f, double finishAt = 1.0f)
        {
            Add(beginAt, finishAt, new Animation(callback, start, end, easing));
            return this;
        }

        /// <summary>
        /// Xamarin.Forms steps the callbacks over length milliseconds on a timer; this stub calls
        /// each step once with its end value at once, ignores rate, length, easing and repeat, and
        /// calls finished before returning.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            owner?.BatchBegin();
            RunToEnd();
            owner?.BatchCommit();
            finished?.Invoke(_end, false);
        }

        internal void RunToEnd()
        {
            _step?.Invoke(_end);
            foreach (var c in _children) c.Child.RunToEnd();
            _finished?.Invoke();
        }

        public IEnumerator GetEnumerator() => _children.ConvertAll(c => c.Child).GetEnumerator();
    }

    public static class AnimationExtensions
    {
        public static void Animate(this IAnimatable self, string name, Animation animation, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
            => animation.Commit(self, name, rate, length, easing, finished, repeat);

        public static void Animate(this IAnimatable self, string name, Action<double> callback, double start, double end, uint rate = 16, uint length = 250,
            Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
            => new Animation(callback, start, end).Commit(self, name, rate, length, easing, finished, repeat);

        public static void Animate(this IAnimatable self, string name, Action<double> callback, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
            => new Animation(callback).Commit(self, name, rate, length, easing, finished, repeat);

        public static void Animate<T>(this IAnimatable self, string name, Func<double, T> transform, Action<T> callback, uint rate = 16, uint length = 250,
            Easing easing = null, Action<T, bool> finished = null, Func<bool> repeat = null)
        {
            var end = transform(1.0);
            self?.BatchBegin();
            callback(end);
            self?.BatchCommit();
            finished?.Invoke(end, false);
        }

        /// <summary>
        /// Always false in this stub, where Xamarin.Forms returns true when it stopped a running
        /// animation with that handle.
        /// </summary>
        public static bool AbortAnimation(this IAnimatable self, string handle) => false;
        public static bool AnimationIsRunning(this IAnimatable self, string handle) => false;
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// The view extensions below set the final value at once and return this completed task
        /// holding false, the result Xamarin.Forms gives for an animation that was not cancelled,
        /// though only after it has run its length.
        /// </summary>
        static readonly Task<bool> Done = Task.FromResult(false);

        public static void CancelAnimations(this VisualElement view) { }

        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Done;
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Done;
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Done;
        }

        public static Task<bool> RelScaleTo(this VisualElement view, double dscale, uint length = 250, Easing easing = null) => view.ScaleTo(view.Scale + dscale, length, easing);

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Done;
        }

        public static Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null) => view.RotateTo(view.Rotation + drotation, length, easing);

        public static Task<bool> RotateXTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.RotationX = rotation;
            return Done;
        }

        public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.RotationY = rotation;
            return Done;
        }

        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
        {
            view.Layout(bounds);
            return Done;
        }
    }
}
