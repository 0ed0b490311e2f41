// Stand-in for Android.Support.V4.App (Xamarin.Android.Support.Fragment / Core.UI): Fragment,
// FragmentManager, FragmentTransaction, FragmentActivity, ActivityCompat and the fragment pager
// adapters. A transaction's Commit runs on the looper (as on a phone; CommitNow and
// ExecutePendingTransactions at once); PopBackStack is queued the same way, PopBackStackImmediate
// runs at once. A fragment follows its host: OnAttach, OnCreate(null), OnCreateView (its view is
// put into the container view), OnViewCreated, OnActivityCreated, OnViewStateRestored(null),
// OnStart, OnResume; on removal OnPause, OnStop, OnDestroyView and, unless the removal went to the
// back stack, OnDestroy and OnDetach. A fragment popped back gets a new view (OnCreateView ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager manager;
        internal FragmentManager childManager;
        internal int state = FragmentManager.Initializing;
        internal bool added, removing, hidden, detached, onBackStack;
        private bool userVisibleHint = true;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public FragmentActivity Activity => manager?.HostActivity;
        public Context Context => Activity;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;

        /// <summary>The id of the container view it was added to (stand-in only).</summary>
        public int ContainerId { get; internal set; }

        public bool IsAdded => added;
        public bool IsDetached => detached;
        public bool IsHidden => hidden;
        public bool IsRemoving => removing;
        public bool IsResumed => state >= FragmentManager.Resumed;
        public bool IsVisible => added && !hidden && View != null && View.Visibility == ViewStates.Visible;
        public bool IsInLayout => false;
        public bool IsStateSaved => false;
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; private set; }
        public bool MenuVisibility { get; private set; } = true;
        public Fragment ParentFragment => manager?.ParentFragment;
        public FragmentManager FragmentManager => manager;
        public FragmentManager ChildFragmentManager => childManager ?? (childManager = new FragmentManager(null, this));
        public Android.Content.Res.Resources Resources => AndroidHost.AppResources;
        public LayoutInflater LayoutInflater => new LayoutInflater(Activity);

        /// <summary>The fragment's lifecycle state, 0 (initializing) to 4 (resumed) (stand-in only).</summary>
        public int LifecycleState => state;

        public virtual bool UserVisibleHint
        {
            get => userVisibleHint;
            set => userVisibleHint = value;
        }

        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public void SetMenuVisibility(bool menuVisible) => MenuVisibility = menuVisible;

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public static Fragment Instantiate(Context context, string fname) => Instantiate(context, fname, null);

        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fname, false)).FirstOrDefault(t => t != null)
                ?? throw new InstantiationException("Unable to instantiate fragment " + fname + ": no such class");
            var fragment = (Fragment)Activator.CreateInstance(type);
            fragment.Arguments = args;
            return fragment;
        }

        public void StartActivity(Intent intent) => AndroidHost.StartActivity(Activity, intent, null, null);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(Activity, intent, requestCode, this);

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(Activity, this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        #region Lifecycle

        public virtual void OnAttach(Context context)
        {
#pragma warning disable CS0612
            if (context is Android.App.Activity activity)
            {
                OnAttach(activity);
            }
#pragma warning restore CS0612
        }

        [Obsolete]
        public virtual void OnAttach(Android.App.Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnViewStateRestored(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        #endregion

        public override string ToString() => GetType().Name + (Tag != null ? " (" + Tag + ")" : string.Empty);

        public class InstantiationException : Java.Lang.RuntimeException
        {
            public InstantiationException(string message) : base(message)
            {
            }
        }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitNone = 0;
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;

        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Add(Fragment fragment, string tag);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Remove(Fragment fragment);
        public abstract FragmentTransaction Hide(Fragment fragment);
        public abstract FragmentTransaction Show(Fragment fragment);
        public abstract FragmentTransaction Detach(Fragment fragment);
        public abstract FragmentTransaction Attach(Fragment fragment);
        public abstract FragmentTransaction AddToBackStack(string name);
        public abstract FragmentTransaction DisallowAddToBackStack();
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
        public abstract FragmentTransaction SetTransition(int transit);
        public abstract FragmentTransaction SetReorderingAllowed(bool reorderingAllowed);
        public abstract FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment);
        public abstract bool IsEmpty { get; }
        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

        private readonly List<Fragment> addedList = new List<Fragment>();
        private readonly List<Fragment> activeList = new List<Fragment>();
        private readonly List<BackStackRecord> backStack = new List<BackStackRecord>();
        private readonly List<Action> pending = new List<Action>();
        private bool executing, executePosted;
        private int nextIndex;

        internal FragmentManager(FragmentActivity host, Fragment parent)
        {
            Host = host;
            ParentFragment = parent;
        }

        internal FragmentActivity Host { get; }
        internal Fragment ParentFragment { get; }
        internal FragmentActivity HostActivity => Host ?? ParentFragment?.Activity;

        /// <summary>The state the manager's fragments follow (its host's).</summary>
        internal int CurrentState { get; private set; }

        public event EventHandler BackStackChanged;

        public IList<Fragment> Fragments => addedList.ToList();
        public int BackStackEntryCount => backStack.Count;
        public bool IsDestroyed => CurrentState == Initializing && destroyed;
        public bool IsStateSaved => false;
        public Fragment PrimaryNavigationFragment { get; internal set; }
        private bool destroyed;

        public FragmentTransaction BeginTransaction() => new BackStackRecord(this);

        public IBackStackEntry GetBackStackEntryAt(int index) => backStack[index];

        public Fragment FindFragmentByTag(string tag) =>
            tag == null ? null : addedList.LastOrDefault(f => f.Tag == tag) ?? activeList.LastOrDefault(f => f.Tag == tag);

        public Fragment FindFragmentById(int id) =>
            addedList.LastOrDefault(f => f.ContainerId == id) ?? activeList.LastOrDefault(f => f.ContainerId == id);

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => BackStackChanged += (s, e) => listener.OnBackStackChanged();

        public bool ExecutePendingTransactions()
        {
            if (executing)
            {
                return false;
            }
            bool any = false;
            executing = true;
            try
            {
                while (pending.Count > 0)
                {
                    var next = pending[0];
                    pending.RemoveAt(0);
                    next();
                    any = true;
                }
            }
            finally
            {
                executing = false;
            }
            return any;
        }

        private void Enqueue(Action action)
        {
            pending.Add(action);
            if (!executePosted)
            {
                executePosted = true;
                Looper.MainLooper.Post(() =>
                {
                    executePosted = false;
                    ExecutePendingTransactions();
                });
            }
        }

        public void PopBackStack() => Enqueue(() => PopNow(null, -1, 0));

        public void PopBackStack(string name, int flags) => Enqueue(() => PopNow(name, -1, flags));

        public void PopBackStack(int id, int flags) => Enqueue(() => PopNow(null, id, flags));

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return PopNow(null, -1, 0);
        }

        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            return PopNow(name, -1, flags);
        }

        private bool PopNow(string name, int id, int flags)
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            int target;
            if (name == null && id < 0)
            {
                target = (flags & PopBackStackInclusive) != 0 ? 0 : backStack.Count - 1;
            }
            else
            {
                var index = backStack.FindLastIndex(r => name != null ? r.Name == name : r.Id == id);
                if (index < 0)
                {
                    return false;
                }
                target = (flags & PopBackStackInclusive) != 0 ? index : index + 1;
                if (target >= backStack.Count)
                {
                    return false;
                }
            }
            for (int i = backStack.Count - 1; i >= target; i--)
            {
                var record = backStack[i];
                backStack.RemoveAt(i);
                record.Reverse();
            }
            BackStackChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal void Execute(BackStackRecord record)
        {
            record.Forward();
            if (record.AddToStack)
            {
                backStack.Add(record);
                BackStackChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void Commit(BackStackRecord record, bool now)
        {
            if (record.AddToStack)
            {
                record.Id = nextIndex++;
            }
            if (now)
            {
                Execute(record);
            }
            else
            {
                Enqueue(() => Execute(record));
            }
        }

        #region Fragment states

        internal void AddFragment(Fragment f, bool moveToState)
        {
            if (addedList.Contains(f))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
            }
            if (!activeList.Contains(f))
            {
                activeList.Add(f);
            }
            addedList.Add(f);
            f.added = true;
            f.removing = false;
            f.onBackStack = false;
            if (moveToState)
            {
                MoveToState(f, CurrentState);
            }
        }

        internal void RemoveFragment(Fragment f, bool toBackStack)
        {
            addedList.Remove(f);
            f.added = false;
            f.removing = true;
            f.onBackStack = toBackStack;
            MoveToState(f, toBackStack ? Created : Initializing);
            if (!toBackStack)
            {
                activeList.Remove(f);
            }
        }

        internal void HideFragment(Fragment f, bool hide)
        {
            if (f.hidden == hide)
            {
                return;
            }
            f.hidden = hide;
            if (f.View != null)
            {
                f.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
            }
            f.OnHiddenChanged(hide);
        }

        internal void DetachFragment(Fragment f)
        {
            f.detached = true;
            if (addedList.Remove(f))
            {
                f.added = false;
                MoveToState(f, Created);
            }
        }

        internal void AttachFragment(Fragment f)
        {
            f.detached = false;
            if (!addedList.Contains(f))
            {
                addedList.Add(f);
                f.added = true;
                MoveToState(f, CurrentState);
            }
        }

        internal IEnumerable<Fragment> AddedIn(int containerId) => addedList.Where(f => f.ContainerId == containerId).ToList();

        /// <summary>Moves every added fragment with the host (activity or parent fragment).</summary>
        internal void DispatchState(int newState)
        {
            CurrentState = newState;
            if (newState == Initializing)
            {
                destroyed = true;
            }
            foreach (var f in addedList.ToList())
            {
                MoveToState(f, newState);
            }
            if (newState == Initializing)
            {
                foreach (var f in activeList.ToList())
                {
                    MoveToState(f, Initializing);
                }
                activeList.Clear();
                addedList.Clear();
            }
        }

        private View FindContainer(int id)
        {
            if (ParentFragment != null)
            {
                return ParentFragment.View?.FindViewById(id);
            }
            return Host?.FindViewById(id);
        }

        internal void MoveToState(Fragment f, int newState)
        {
            if ((!f.added || f.detached) && newState > Created)
            {
                newState = Created;
            }
            var activity = HostActivity;
            while (f.state < newState)
            {
                switch (f.state)
                {
                    case Initializing:
                        f.manager = this;
                        f.OnAttach((Context)activity);
                        f.OnCreate(null);
                        f.state = Created;
                        f.childManager?.DispatchState(Created);
                        break;
                    case Created:
                        ViewGroup container = null;
                        if (f.ContainerId != 0)
                        {
                            container = FindContainer(f.ContainerId) as ViewGroup;
                            if (container == null)
                            {
                                var name = AndroidHost.ResourceTable?.EntryOf(f.ContainerId) ?? "unknown";
                                throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.ContainerId.ToString("x") + " (" + name + ") for fragment " + f);
                            }
                        }
                        var view = f.OnCreateView(new LayoutInflater(activity), container, null);
                        f.View = view;
                        if (view != null)
                        {
                            if (f.hidden)
                            {
                                view.Visibility = ViewStates.Gone;
                            }
                            container?.AddView(view);
                            f.OnViewCreated(view, null);
                        }
                        f.OnActivityCreated(null);
                        f.childManager?.DispatchState(ActivityCreated);
                        f.OnViewStateRestored(null);
                        f.state = ActivityCreated;
                        break;
                    case ActivityCreated:
                        f.OnStart();
                        f.state = Started;
                        f.childManager?.DispatchState(Started);
                        break;
                    case Started:
                        f.OnResume();
                        f.state = Resumed;
                        f.childManager?.DispatchState(Resumed);
                        break;
                    default:
                        return;
                }
            }
            while (f.state > newState)
            {
                switch (f.state)
                {
                    case Resumed:
                        f.childManager?.DispatchState(Started);
                        f.OnPause();
                        f.state = Started;
                        break;
                    case Started:
                        f.childManager?.DispatchState(ActivityCreated);
                        f.OnStop();
                        f.state = ActivityCreated;
                        break;
                    case ActivityCreated:
                        f.childManager?.DispatchState(Created);
                        f.OnDestroyView();
                        if (f.View?.Parent is ViewGroup parent)
                        {
                            parent.RemoveView(f.View);
                        }
                        f.View = null;
                        f.state = Created;
                        break;
                    case Created:
                        f.childManager?.DispatchState(Initializing);
                        f.childManager = null;
                        f.OnDestroy();
                        f.OnDetach();
                        f.state = Initializing;
                        f.manager = null;
                        break;
                    default:
                        return;
                }
            }
        }

        #endregion

        public interface IBackStackEntry
        {
            int Id { get; }
            string Name { get; }
        }

        public interface IOnBackStackChangedListener
        {
            void OnBackStackChanged();
        }

        internal sealed class BackStackRecord : FragmentTransaction, IBackStackEntry
        {
            private readonly FragmentManager manager;
            private readonly List<Op> ops = new List<Op>();
            private bool committed;

            public BackStackRecord(FragmentManager manager)
            {
                this.manager = manager;
            }

            public int Id { get; set; } = -1;
            public string Name { get; private set; }
            public bool AddToStack { get; private set; }
            public string Animations { get; private set; }

            private sealed class Op
            {
                public string Command;
                public Fragment Fragment;
                public List<Fragment> Removed = new List<Fragment>();
            }

            private FragmentTransaction AddOp(string command, Fragment fragment, int containerId, string tag)
            {
                if (fragment == null)
                {
                    throw new Java.Lang.IllegalArgumentException("Fragment must not be null");
                }
                if (command == "add" || command == "replace")
                {
                    if (fragment.Tag != null && tag != null && fragment.Tag != tag)
                    {
                        throw new Java.Lang.IllegalStateException("Can't change tag of fragment " + fragment + ": was " + fragment.Tag + " now " + tag);
                    }
                    if (tag != null)
                    {
                        fragment.Tag = tag;
                    }
                    if (fragment.ContainerId != 0 && containerId != 0 && fragment.ContainerId != containerId && fragment.IsAdded)
                    {
                        throw new Java.Lang.IllegalStateException("Can't change container ID of fragment " + fragment);
                    }
                    fragment.ContainerId = containerId;
                }
                ops.Add(new Op { Command = command, Fragment = fragment });
                return this;
            }

            public override FragmentTransaction Add(int containerViewId, Fragment fragment) => AddOp("add", fragment, containerViewId, null);
            public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => AddOp("add", fragment, containerViewId, tag);
            public override FragmentTransaction Add(Fragment fragment, string tag) => AddOp("add", fragment, 0, tag);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => AddOp("replace", fragment, containerViewId, null);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => AddOp("replace", fragment, containerViewId, tag);
            public override FragmentTransaction Remove(Fragment fragment) => AddOp("remove", fragment, 0, null);
            public override FragmentTransaction Hide(Fragment fragment) => AddOp("hide", fragment, 0, null);
            public override FragmentTransaction Show(Fragment fragment) => AddOp("show", fragment, 0, null);
            public override FragmentTransaction Detach(Fragment fragment) => AddOp("detach", fragment, 0, null);
            public override FragmentTransaction Attach(Fragment fragment) => AddOp("attach", fragment, 0, null);

            public override FragmentTransaction AddToBackStack(string name)
            {
                AddToStack = true;
                Name = name;
                return this;
            }

            public override FragmentTransaction DisallowAddToBackStack() => this;

            public override FragmentTransaction SetCustomAnimations(int enter, int exit) => SetCustomAnimations(enter, exit, 0, 0);

            public override FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
            {
                var t = AndroidHost.ResourceTable;
                Animations = string.Join("/", new[] { enter, exit, popEnter, popExit }.Select(i => i == 0 ? "none" : t?.EntryOf(i) ?? i.ToString()));
                return this;
            }

            public override FragmentTransaction SetTransition(int transit) => this;
            public override FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

            public override FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment)
            {
                ops.Add(new Op { Command = "primary", Fragment = fragment });
                return this;
            }

            public override bool IsEmpty => ops.Count == 0;

            private void Check()
            {
                if (committed)
                {
                    throw new Java.Lang.IllegalStateException("commit already called");
                }
                committed = true;
            }

            public override int Commit()
            {
                Check();
                manager.Commit(this, false);
                return Id;
            }

            public override int CommitAllowingStateLoss() => Commit();

            public override void CommitNow()
            {
                if (AddToStack)
                {
                    throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
                }
                Check();
                manager.Commit(this, true);
            }

            public override void CommitNowAllowingStateLoss() => CommitNow();

            internal void Forward()
            {
                foreach (var op in ops)
                {
                    switch (op.Command)
                    {
                        case "add":
                            manager.AddFragment(op.Fragment, true);
                            break;
                        case "replace":
                            op.Removed.Clear();
                            foreach (var old in manager.AddedIn(op.Fragment.ContainerId))
                            {
                                if (old != op.Fragment)
                                {
                                    op.Removed.Add(old);
                                    manager.RemoveFragment(old, AddToStack);
                                }
                            }
                            if (!op.Fragment.IsAdded)
                            {
                                manager.AddFragment(op.Fragment, true);
                            }
                            break;
                        case "remove":
                            manager.RemoveFragment(op.Fragment, AddToStack);
                            break;
                        case "hide":
                            manager.HideFragment(op.Fragment, true);
                            break;
                        case "show":
                            manager.HideFragment(op.Fragment, false);
                            break;
                        case "detach":
                            manager.DetachFragment(op.Fragment);
                            break;
                        case "attach":
                            manager.AttachFragment(op.Fragment);
                            break;
                        case "primary":
                            manager.PrimaryNavigationFragment = op.Fragment;
                            break;
                    }
                }
            }

            internal void Reverse()
            {
                for (int i = ops.Count - 1; i >= 0; i--)
                {
                    var op = ops[i];
                    switch (op.Command)
                    {
                        case "add":
                            manager.RemoveFragment(op.Fragment, false);
                            break;
                        case "replace":
                            manager.RemoveFragment(op.Fragment, false);
                            foreach (var old in op.Removed)
                            {
                                manager.AddFragment(old, true);
                            }
                            break;
                        case "remove":
                            manager.AddFragment(op.Fragment, true);
                            break;
                        case "hide":
                            manager.HideFragment(op.Fragment, false);
                            break;
                        case "show":
                            manager.HideFragment(op.Fragment, true);
                            break;
                        case "detach":
                            manager.AttachFragment(op.Fragment);
                            break;
                        case "attach":
                            manager.DetachFragment(op.Fragment);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>An activity with a support FragmentManager whose fragments follow its lifecycle.</summary>
    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManager fragments;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this, null));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(FragmentManager.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(FragmentManager.ActivityCreated);
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.DispatchState(FragmentManager.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchState(FragmentManager.Resumed);
        }

        protected override void OnPause()
        {
            base.OnPause();
            SupportFragmentManager.DispatchState(FragmentManager.Started);
        }

        protected override void OnStop()
        {
            base.OnStop();
            SupportFragmentManager.DispatchState(FragmentManager.ActivityCreated);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SupportFragmentManager.DispatchState(FragmentManager.Initializing);
        }

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }

        public virtual void OnAttachFragment(Fragment fragment)
        {
        }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => AndroidHost.RequestPermissions(activity, activity, permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);

        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();

        public static void StartActivityForResult(Android.App.Activity activity, Intent intent, int requestCode, Bundle options) => activity.StartActivityForResult(intent, requestCode);
    }

    /// <summary>Keeps a fragment per page; pages out of reach are removed (their state is not kept).</summary>
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        private readonly FragmentManager fragmentManager;
        private readonly List<Fragment> fragments = new List<Fragment>();
        private FragmentTransaction current;
        private Fragment primary;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == View.NoId)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (fragments.Count > position && fragments[position] != null)
            {
                return fragments[position];
            }
            current = current ?? fragmentManager.BeginTransaction();
            var fragment = GetItem(position);
            while (fragments.Count <= position)
            {
                fragments.Add(null);
            }
            fragment.SetMenuVisibility(false);
            fragment.UserVisibleHint = false;
            fragments[position] = fragment;
            current.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            current = current ?? fragmentManager.BeginTransaction();
            while (fragments.Count <= position)
            {
                fragments.Add(null);
            }
            fragments[position] = null;
            current.Remove(fragment);
            if (fragment == primary)
            {
                primary = null;
            }
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment != primary)
            {
                if (primary != null)
                {
                    primary.SetMenuVisibility(false);
                    primary.UserVisibleHint = false;
                }
                if (fragment != null)
                {
                    fragment.SetMenuVisibility(true);
                    fragment.UserVisibleHint = true;
                }
                primary = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (current != null)
            {
                var t = current;
                current = null;
                t.CommitNowAllowingStateLoss();
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    /// <summary>Keeps every page's fragment; pages out of reach are detached, and attached again.</summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        private readonly FragmentManager fragmentManager;
        private FragmentTransaction current;
        private Fragment primary;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position) => position;

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == View.NoId)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            current = current ?? fragmentManager.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = fragmentManager.FindFragmentByTag(name);
            if (fragment != null)
            {
                current.Attach(fragment);
            }
            else
            {
                fragment = GetItem(position);
                current.Add(container.Id, fragment, name);
            }
            if (fragment != primary)
            {
                fragment.SetMenuVisibility(false);
                fragment.UserVisibleHint = false;
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            current = current ?? fragmentManager.BeginTransaction();
            current.Detach((Fragment)@object);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment != primary)
            {
                if (primary != null)
                {
                    primary.SetMenuVisibility(false);
                    primary.UserVisibleHint = false;
                }
                if (fragment != null)
                {
                    fragment.SetMenuVisibility(true);
                    fragment.UserVisibleHint = true;
                }
                primary = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (current != null)
            {
                var t = current;
                current = null;
                t.CommitNowAllowingStateLoss();
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
