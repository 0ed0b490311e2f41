// Stand-in for Android.Views.ViewGroup (Mono.Android): keeps its children in order; FindViewById
// searches the subtree; adding a view that already has a parent throws, as on a phone.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => children.Count;

        /// <summary>Set by RequestDisallowInterceptTouchEvent until the gesture ends.</summary>
        public bool DisallowIntercept { get; internal set; }

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        /// <summary>
        /// Unlike Android, a child without LayoutParameters is not given default ones here.
        /// </summary>
        public virtual void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public void RemoveAllViews()
        {
            foreach (var child in children.ToList())
            {
                RemoveView(child);
            }
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Unlike Android, which returns early when the flag already has the given value, this stub
        /// always passes the value up to every ViewGroup ancestor.
        /// </summary>
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowIntercept = disallowIntercept;
            (Parent as ViewGroup)?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public override IEnumerable<View> SelfAndDescendants() => children.ToList().SelectMany(c => c.SelfAndDescendants()).Prepend(this);

        /// <summary>The children in order (stand-in only).</summary>
        public IReadOnlyList<View> Children => children;

        public override IEnumerable<View> ScreenChildren => children.ToList();

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}
