// Stand-in for android.animation: an animator started on a looper thread sets its end values
// and ends on that looper's next turn (elsewhere at once), raising its start and end events
// and calling its listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.OS;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        public long Duration { get; private set; } = 300;

        public bool IsRunning { get; private set; }

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => listeners.Remove(listener);

        public virtual void Start()
        {
            IsRunning = true;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
                listener.OnAnimationStart(this);
            // Duration is never used here, whereas Android runs the animation over it; on a thread
            // without a looper Android throws, while this stub ends at once.
            if (Looper.MyLooper() is Looper looper)
                new Handler(looper).Post(End);
            else
                End();
        }

        public virtual void End()
        {
            // End before Start does nothing in this stub, whereas Android's ValueAnimator starts
            // it and jumps to its end values.
            if (!IsRunning)
                return;
            IsRunning = false;
            ApplyEndValues();
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
                listener.OnAnimationEnd(this);
        }

        internal abstract void ApplyEndValues();

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    /// <summary>
    /// Animates a float property of a target, by name ("alpha" sets Alpha).
    /// </summary>
    public class ObjectAnimator : Animator
    {
        readonly Java.Lang.Object target;
        readonly string propertyName;
        readonly float[] values;

        ObjectAnimator(Java.Lang.Object target, string propertyName, float[] values)
        {
            this.target = target;
            this.propertyName = propertyName;
            this.values = values;
        }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator(target, propertyName, values);

        internal override void ApplyEndValues()
        {
            var property = target.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1), BindingFlags.Public | BindingFlags.Instance)
                ?? throw new MissingMemberException(target.GetType().Name, propertyName);
            property.SetValue(target, values[values.Length - 1]);
        }
    }

    public sealed class AnimatorSet : Animator
    {
        readonly List<Animator> animators = new List<Animator>();

        public new AnimatorSet SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        public Builder Play(Animator anim)
        {
            animators.Add(anim);
            return new Builder(this);
        }

        internal override void ApplyEndValues()
        {
            foreach (var animator in animators)
                animator.ApplyEndValues();
        }

        public sealed class Builder : Java.Lang.Object
        {
            readonly AnimatorSet set;

            internal Builder(AnimatorSet set)
            {
                this.set = set;
            }

            public Builder With(Animator anim)
            {
                set.animators.Add(anim);
                return this;
            }

            /// <summary>
            /// Before and After add the animator to play with the others, unlike Android, which
            /// orders them one after another.
            /// </summary>
            public Builder Before(Animator anim) => With(anim);

            public Builder After(Animator anim) => With(anim);
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator
    {
    }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class Transformation : Java.Lang.Object
    {
    }

    /// <summary>
    /// A view animation: started on a view, it is applied at its end (interpolated time 1) on
    /// the looper's next turn, then AnimationEnd is raised.
    /// </summary>
    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }

        public IInterpolator Interpolator { get; set; }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        /// <summary>
        /// False here, whereas Android's Animation returns true by default.
        /// </summary>
        public virtual bool WillChangeBounds() => false;

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        internal void Run()
        {
            ApplyTransformation(1, new Transformation());
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }
}
