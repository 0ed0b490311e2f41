// Stand-in for Android.Views.ViewGroup (Mono.Android): keeps its children in order; FindViewById
// searches the subtree; adding a view that already has a parent throws, as on a phone.
using System;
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

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => children.Count;

        /// <summary>Set by RequestDisallowInterceptTouchEvent until the gesture ends.</summary>
        public bool DisallowIntercept { get; private set; }

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1, child?.LayoutParameters);

        public virtual void AddView(View child, int index) => AddView(child, index, child?.LayoutParameters);

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            }
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (@params != null)
            {
                child.LayoutParameters = @params;
            }
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            child.Parent = this;
            OnViewAdded(child);
        }

        public virtual void RemoveView(View view)
        {
            if (view != null && children.Remove(view))
            {
                view.Parent = null;
                OnViewRemoved(view);
            }
        }

        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public virtual void RemoveAllViews()
        {
            foreach (var child in children.ToList())
            {
                RemoveView(child);
            }
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        public virtual void OnViewAdded(View child)
        {
        }

        public virtual void OnViewRemoved(View child)
        {
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowIntercept = disallowIntercept;
            (Parent as ViewGroup)?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        internal void RequestDisallowInterceptTouchEventSilently(bool disallowIntercept) => DisallowIntercept = disallowIntercept;

        protected internal override View FindViewTraversal(int id)
        {
            if (id == Id && id != NoId)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public override IEnumerable<View> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in children.ToList())
            {
                foreach (var v in child.SelfAndDescendants())
                {
                    yield return v;
                }
            }
        }

        /// <summary>The children in order (stand-in only).</summary>
        public IReadOnlyList<View> Children => children;

        public override IEnumerable<View> ScreenChildren => children.ToList();

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : this(WrapContent, WrapContent)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
