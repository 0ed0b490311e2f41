// Stand-in for Android.Support.V4.App (Xamarin.Android.Support.Fragment / Core.UI): Fragment,
// FragmentManager, FragmentTransaction, FragmentActivity and FragmentStatePagerAdapter. A
// transaction's Commit runs on the looper (as on a phone; CommitNowAllowingStateLoss and
// ExecutePendingTransactions at once); PopBackStack is queued the same way, PopBackStackImmediate
// runs at once. A fragment follows its host: OnCreate(null), OnCreateView (its view is put into
// the container view), OnViewCreated, OnViewStateRestored(null), OnStart, OnResume; on removal
// OnPause, OnStop and, unless the removal went to the back stack, OnDestroy. A fragment popped
// back gets a new view (OnCreateView ...).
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
        internal int state = FragmentManager.Initializing;
        internal bool added;

        public FragmentActivity Activity => manager?.Host;
        public View View { get; internal set; }
        public string Tag { get; internal set; }

        /// <summary>The id of the container view it was added to (stand-in only).</summary>
        public int ContainerId { get; internal set; }

        /// <summary>
        /// Nothing reads this in the stub, so a retained fragment is destroyed along with its
        /// activity; the support library keeps a retained fragment's instance when the activity is
        /// recreated.
        /// </summary>
        public bool RetainInstance { get; set; }
        public virtual bool UserVisibleHint { get; set; } = true;

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(Activity, intent, requestCode, this);

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(Activity, this, permissions, requestCode);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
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

        public virtual void OnDestroy()
        {
        }

        public override string ToString() => GetType().Name + (Tag != null ? " (" + Tag + ")" : string.Empty);
    }

    /// <summary>Operations on fragments, run together; one put on the back stack is undone by a pop.</summary>
    public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        private readonly FragmentManager manager;
        private readonly List<(string command, Fragment fragment, List<Fragment> removed)> ops = new List<(string, Fragment, List<Fragment>)>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public string Name { get; private set; }
        internal bool AddToStack { get; private set; }

        private FragmentTransaction Op(string command, Fragment fragment, int containerId, string tag)
        {
            if (command != "remove")
            {
                fragment.Tag = tag ?? fragment.Tag;
                fragment.ContainerId = containerId;
            }
            ops.Add((command, fragment, new List<Fragment>()));
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op("add", fragment, containerViewId, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op("replace", fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op("remove", fragment, 0, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddToStack = true;
            Name = name;
            return this;
        }

        /// <summary>Nothing is animated here.</summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public int Commit()
        {
            manager.Enqueue(() => manager.Execute(this));
            // Always 0 here. The support library returns the back stack entry's id when
            // AddToBackStack was called, and a negative number otherwise.
            return 0;
        }

        public void CommitNowAllowingStateLoss() => manager.Execute(this);

        internal void Forward()
        {
            foreach (var (command, fragment, removed) in ops)
            {
                if (command == "replace")
                {
                    removed.Clear();
                    foreach (var old in manager.AddedIn(fragment.ContainerId).Where(f => f != fragment))
                    {
                        removed.Add(old);
                        manager.RemoveFragment(old, AddToStack);
                    }
                }
                if (command == "remove")
                {
                    manager.RemoveFragment(fragment, AddToStack);
                }
                else if (!fragment.added)
                {
                    manager.AddFragment(fragment);
                }
            }
        }

        internal void Reverse()
        {
            foreach (var (command, fragment, removed) in Enumerable.Reverse(ops))
            {
                if (command == "remove")
                {
                    manager.AddFragment(fragment);
                    continue;
                }
                manager.RemoveFragment(fragment, false);
                foreach (var old in removed)
                {
                    manager.AddFragment(old);
                }
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

        private readonly List<Fragment> addedList = new List<Fragment>();
        private readonly List<Fragment> activeList = new List<Fragment>();
        private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        private readonly List<Action> pending = new List<Action>();
        private bool executing, executePosted;
        private int currentState;

        internal FragmentManager(FragmentActivity host)
        {
            Host = host;
        }

        internal FragmentActivity Host { get; }

        public IList<Fragment> Fragments => addedList.ToList();
        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public IBackStackEntry GetBackStackEntryAt(int index) => backStack[index];

        public Fragment FindFragmentByTag(string tag) => addedList.LastOrDefault(f => f.Tag == tag) ?? activeList.LastOrDefault(f => f.Tag == tag);

        public bool ExecutePendingTransactions()
        {
            if (executing)
            {
                // A nested call only returns false in this stub. The support library throws
                // IllegalStateException when its transactions are already executing.
                return false;
            }
            var any = pending.Count > 0;
            executing = true;
            try
            {
                while (pending.Count > 0)
                {
                    var next = pending[0];
                    pending.RemoveAt(0);
                    next();
                }
            }
            finally
            {
                executing = false;
            }
            return any;
        }

        internal void Enqueue(Action action)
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

        public void PopBackStack() => Enqueue(() => PopNow());

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return PopNow();
        }

        private bool PopNow()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            var record = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            record.Reverse();
            return true;
        }

        internal void Execute(FragmentTransaction record)
        {
            record.Forward();
            if (record.AddToStack)
            {
                backStack.Add(record);
            }
        }

        internal void AddFragment(Fragment f)
        {
            if (!activeList.Contains(f))
            {
                activeList.Add(f);
            }
            addedList.Add(f);
            f.added = true;
            MoveToState(f, currentState);
        }

        internal void RemoveFragment(Fragment f, bool toBackStack)
        {
            addedList.Remove(f);
            f.added = false;
            MoveToState(f, toBackStack ? Created : Initializing);
            if (!toBackStack)
            {
                activeList.Remove(f);
            }
        }

        internal IEnumerable<Fragment> AddedIn(int containerId) => addedList.Where(f => f.ContainerId == containerId).ToList();

        /// <summary>Moves every added fragment with the host activity.</summary>
        internal void DispatchState(int newState)
        {
            currentState = newState;
            foreach (var f in (newState == Initializing ? addedList.Concat(activeList).Distinct() : addedList).ToList())
            {
                MoveToState(f, newState);
            }
            if (newState == Initializing)
            {
                activeList.Clear();
                addedList.Clear();
            }
        }

        private void MoveToState(Fragment f, int newState)
        {
            newState = f.added ? newState : Math.Min(newState, Created);
            while (f.state < newState)
            {
                switch (f.state++)
                {
                    case Initializing:
                        f.manager = this;
                        // No OnAttach comes before OnCreate here, unlike the support library,
                        // which attaches the fragment to its host first.
                        f.OnCreate(null);
                        break;
                    case Created:
                        ViewGroup container = null;
                        if (f.ContainerId != 0)
                        {
                            container = Host.FindViewById(f.ContainerId) as ViewGroup ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x"
                                + f.ContainerId.ToString("x") + " (" + AndroidHost.ResourceTable?.EntryOf(f.ContainerId) + ") for fragment " + f);
                        }
                        f.View = f.OnCreateView(new LayoutInflater(Host), container, null);
                        if (f.View != null)
                        {
                            container?.AddView(f.View);
                            f.OnViewCreated(f.View, null);
                        }
                        // The support library calls OnActivityCreated between OnViewCreated and
                        // this step; the stub has no such callback.
                        f.OnViewStateRestored(null);
                        break;
                    case ActivityCreated:
                        f.OnStart();
                        break;
                    case Started:
                        f.OnResume();
                        break;
                }
            }
            while (f.state > newState)
            {
                switch (f.state--)
                {
                    case Resumed:
                        f.OnPause();
                        break;
                    case Started:
                        f.OnStop();
                        break;
                    case ActivityCreated:
                        (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                        // The view is dropped without an OnDestroyView call, which the support
                        // library makes at this step.
                        f.View = null;
                        break;
                    case Created:
                        f.OnDestroy();
                        // No OnDetach follows OnDestroy in this stub, unlike the support library.
                        f.manager = null;
                        break;
                }
            }
        }

        public interface IBackStackEntry
        {
            string Name { get; }
        }
    }

    /// <summary>An activity with a support FragmentManager whose fragments follow its lifecycle.</summary>
    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManager fragments;

        public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this));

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
    }

    /// <summary>Keeps a fragment per page; pages out of reach are removed (their state is not kept).</summary>
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        private readonly FragmentManager fragmentManager;
        private readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();
        private FragmentTransaction current;
        private Fragment primary;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (fragments.TryGetValue(position, out var existing) && existing != null)
            {
                return existing;
            }
            current = current ?? fragmentManager.BeginTransaction();
            var fragment = GetItem(position);
            fragment.UserVisibleHint = false;
            fragments[position] = fragment;
            current.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            current = current ?? fragmentManager.BeginTransaction();
            fragments[position] = null;
            current.Remove((Fragment)@object);
            if (@object == primary)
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
                    primary.UserVisibleHint = false;
                }
                if (fragment != null)
                {
                    fragment.UserVisibleHint = true;
                }
                primary = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            var t = current;
            current = null;
            t?.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
