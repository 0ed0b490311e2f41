// Stand-in for MvvmCross 6's Android presentation attributes: how the presenter shows a view.
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    /// <summary>
    /// A fragment shown in a container of the host activity, on the back stack when asked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute()
        {
        }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType, int fragmentContentId, bool addToBackStack = false,
            int enterAnimation = 0, int exitAnimation = 0, int popEnterAnimation = 0, int popExitAnimation = 0)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
        }

        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public int EnterAnimation { get; set; }
        public int ExitAnimation { get; set; }
        public int PopEnterAnimation { get; set; }
        public int PopExitAnimation { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>
    /// A fragment shown as a page of a ViewPager, with its title on the tabs of a TabLayout.
    /// </summary>
    public class MvxTabLayoutPresentationAttribute : MvxBasePresentationAttribute
    {
        public Type ActivityHostViewModelType { get; set; }
        public int TabLayoutResourceId { get; set; }
        public int ViewPagerResourceId { get; set; }
        public string Title { get; set; }
        public bool IsCacheableFragment { get; set; }
    }
}
