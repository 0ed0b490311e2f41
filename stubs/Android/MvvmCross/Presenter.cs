// Stand-in for MvvmCross 6's Android presenter (MvxAppCompatViewPresenter): finds the view of each
// view model (the activity or fragment whose generic argument is that view model) and shows it as
// its presentation attribute says: an activity, a fragment in a container of its host activity,
// or a page of a ViewPager with a tab title. Close pops a fragment or finishes an activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using MvvmCross.Droid.Support.V4;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using Fragment = Android.Support.V4.App.Fragment;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public class MvxAppCompatViewPresenter : IMvxViewPresenter
    {
        static readonly Dictionary<Type, Queue<IMvxViewModel>> pendingViewModels = new Dictionary<Type, Queue<IMvxViewModel>>();
        static readonly List<(Type hostViewModelType, Action<MvxAppCompatActivity> show)> pendingFragments = new List<(Type, Action<MvxAppCompatActivity>)>();
        static readonly List<MvxAppCompatActivity> activities = new List<MvxAppCompatActivity>();
        readonly Dictionary<Type, Type> viewTypes = new Dictionary<Type, Type>();

        public MvxAppCompatViewPresenter(Assembly viewAssembly)
        {
            pendingViewModels.Clear();
            pendingFragments.Clear();
            activities.Clear();
            foreach (var type in viewAssembly.GetTypes().Where(t => !t.IsAbstract && (typeof(Activity).IsAssignableFrom(t) || typeof(Fragment).IsAssignableFrom(t))))
            {
                var viewModelType = ViewModelTypeOf(type);
                if (viewModelType != null)
                    viewTypes[viewModelType] = type;
            }
        }

        static Type ViewModelTypeOf(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType)
                {
                    var argument = type.GetGenericArguments().FirstOrDefault(a => typeof(IMvxViewModel).IsAssignableFrom(a));
                    if (argument != null)
                        return argument;
                }
            }
            return null;
        }

        static Activity TopActivity => MvxIoCProvider.Instance.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public Task<bool> Show(MvxViewModelRequest request)
        {
            // Only requests that carry a ready view model instance are handled; a plain
            // MvxViewModelRequest that names only a view model type fails this cast, whereas
            // MvvmCross builds the view model for such a request.
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            if (!viewTypes.TryGetValue(viewModel.GetType(), out var viewType))
                throw new InvalidOperationException("No view for " + viewModel.GetType().Name);
            switch (PresentationAttributeOf(viewType, request))
            {
                case MvxTabLayoutPresentationAttribute tab:
                    ShowPage(viewType, viewModel, tab);
                    break;
                case MvxFragmentPresentationAttribute fragment:
                    ShowFragment(viewType, viewModel, fragment);
                    break;
                default:
                    ShowActivity(viewType, viewModel);
                    break;
            }
            return Task.FromResult(true);
        }

        static MvxBasePresentationAttribute PresentationAttributeOf(Type viewType, MvxViewModelRequest request)
        {
            if (typeof(IMvxOverridePresentationAttribute).IsAssignableFrom(viewType))
            {
                var attribute = ((IMvxOverridePresentationAttribute)Activator.CreateInstance(viewType)).PresentationAttribute(request);
                if (attribute != null)
                    return attribute;
            }
            return viewType.GetCustomAttribute<MvxBasePresentationAttribute>(true);
        }

        void ShowActivity(Type viewType, IMvxViewModel viewModel)
        {
            if (viewModel != null)
            {
                if (!pendingViewModels.TryGetValue(viewType, out var queue))
                    pendingViewModels[viewType] = queue = new Queue<IMvxViewModel>();
                queue.Enqueue(viewModel);
            }
            var context = (Context)TopActivity ?? Application.Context;
            context.StartActivity(new Intent(context, viewType));
        }

        /// <summary>
        /// The view model an activity was started for; one built here when it was started
        /// without navigation.
        /// </summary>
        public static IMvxViewModel ViewModelFor(MvxAppCompatActivity activity)
        {
            activities.Add(activity);
            if (pendingViewModels.TryGetValue(activity.GetType(), out var queue) && queue.Count > 0)
                return queue.Dequeue();
            var viewModelType = ViewModelTypeOf(activity.GetType());
            if (viewModelType == null)
                return null;
            var viewModel = (IMvxViewModel)MvxIoCProvider.Instance.IoCConstruct(viewModelType);
            viewModel.Start();
            viewModel.Prepare();
            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// Runs the fragment presentations that waited for this activity to host them.
        /// </summary>
        public static void ShowPendingFragments(MvxAppCompatActivity activity)
        {
            foreach (var pending in pendingFragments.Where(p => p.hostViewModelType == activity.ViewModel?.GetType()).ToList())
            {
                pendingFragments.Remove(pending);
                pending.show(activity);
            }
        }

        void ShowFragment(Type viewType, IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var host = TopActivity as MvxAppCompatActivity;
            if (host != null && (attribute.ActivityHostViewModelType == null || attribute.ActivityHostViewModelType == host.ViewModel?.GetType()))
            {
                ShowFragmentIn(host, viewType, viewModel, attribute);
                return;
            }
            pendingFragments.Add((attribute.ActivityHostViewModelType, activity => ShowFragmentIn(activity, viewType, viewModel, attribute)));
            ShowActivity(viewTypes[attribute.ActivityHostViewModelType], null);
        }

        static void ShowFragmentIn(MvxAppCompatActivity activity, Type viewType, IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var fragment = (MvxFragment)Activator.CreateInstance(viewType);
            fragment.ViewModel = viewModel;
            var tag = attribute.Tag ?? viewType.Name;
            var transaction = activity.SupportFragmentManager.BeginTransaction();
            if (attribute.EnterAnimation != 0)
                transaction.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation, attribute.PopEnterAnimation, attribute.PopExitAnimation);
            transaction.Replace(attribute.FragmentContentId, fragment, tag);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(tag);
            transaction.Commit();
        }

        static void ShowPage(Type viewType, IMvxViewModel viewModel, MvxTabLayoutPresentationAttribute attribute)
        {
            var activity = (MvxAppCompatActivity)TopActivity;
            var viewPager = activity.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
            if (!(viewPager.Adapter is MvxPagerAdapter adapter))
            {
                adapter = new MvxPagerAdapter(activity.SupportFragmentManager);
                viewPager.Adapter = adapter;
                activity.FindViewById<TabLayout>(attribute.TabLayoutResourceId)?.SetupWithViewPager(viewPager);
            }
            var fragment = (MvxFragment)Activator.CreateInstance(viewType);
            fragment.ViewModel = viewModel;
            adapter.Pages.Add((attribute.Title, fragment));
            adapter.NotifyDataSetChanged();
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            foreach (var activity in activities.ToList())
            {
                if (activity.ViewModel == viewModel)
                {
                    activities.Remove(activity);
                    activity.Finish();
                    return Task.FromResult(true);
                }
                var fragmentManager = activity.SupportFragmentManager;
                var fragment = fragmentManager.Fragments.OfType<MvxFragment>().FirstOrDefault(f => f.ViewModel == viewModel);
                if (fragment != null)
                {
                    if (fragmentManager.BackStackEntryCount > 0 && fragmentManager.GetBackStackEntryAt(fragmentManager.BackStackEntryCount - 1).Name == fragment.Tag)
                        fragmentManager.PopBackStack();
                    else
                        fragmentManager.BeginTransaction().Remove(fragment).Commit();
                    return Task.FromResult(true);
                }
            }
            return Task.FromResult(false);
        }

        public static void Forget(MvxAppCompatActivity activity) => activities.Remove(activity);
    }

    /// <summary>
    /// The pages of a ViewPager shown by the presenter, with their tab titles.
    /// </summary>
    public class MvxPagerAdapter : Android.Support.V4.App.FragmentStatePagerAdapter
    {
        public MvxPagerAdapter(Android.Support.V4.App.FragmentManager fragmentManager) : base(fragmentManager)
        {
        }

        public List<(string title, Fragment fragment)> Pages { get; } = new List<(string, Fragment)>();

        public override int Count => Pages.Count;

        public override Fragment GetItem(int position) => Pages[position].fragment;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(Pages[position].title);
    }
}
