// Stand-in for MvvmCross 6's Android views (MvvmCross.Droid.Support.V7.AppCompat,
// MvvmCross.Droid.Support.V4, MvvmCross.Platforms.Android): activities and fragments that hold a
// view model, bind their layouts to it and drive its view lifecycle.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>
    /// The activity that was created, started or resumed last and is not destroyed.
    /// </summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Views.Base
{
    public class MvxIntentResultEventArgs : EventArgs
    {
        public MvxIntentResultEventArgs(int requestCode, Result resultCode, Intent data)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
        }

        public int RequestCode { get; }
        public Result ResultCode { get; }
        public Intent Data { get; }
    }

    public interface IMvxIntentResultSource
    {
        event EventHandler<MvxIntentResultEventArgs> Result;
    }

    /// <summary>
    /// Activities hand their results here; whoever started an intent for a result listens.
    /// </summary>
    public class MvxIntentResultSink : IMvxIntentResultSource
    {
        public event EventHandler<MvxIntentResultEventArgs> Result;

        public void OnResult(MvxIntentResultEventArgs result) => Result?.Invoke(this, result);
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        MvxBindingContext BindingContext { get; }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup) =>
            owner.BindingContext.Inflate(resourceId, viewGroup);
    }
}

namespace MvvmCross.Binding.BindingContext
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    /// <summary>
    /// Fluent bindings made in code; the app makes none, so Apply has nothing to add.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwner, TSource>
    {
        /// <summary>
        /// Real MvvmCross applies every binding described in the set when Apply is called, while
        /// this stub's empty body applies none, so a binding set built in code has no effect here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : IMvxBindingContextOwner => new MvxFluentBindingDescriptionSet<TOwner, TSource>();
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public abstract class MvxAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity, IMvxBindingContextOwner
    {
        public MvxBindingContext BindingContext { get; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetupSingleton.EnsureInitialized();
            TopActivity.Activity = this;
            base.OnCreate(bundle);
            if (ViewModel == null)
                ViewModel = MvxAppCompatViewPresenter.ViewModelFor(this);
            ViewModel?.ViewCreated();
        }

        public override void SetContentView(int layoutResId) => SetContentView(BindingContext.Inflate(layoutResId, null));

        protected override void OnStart()
        {
            TopActivity.Activity = this;
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            TopActivity.Activity = this;
            ViewModel?.ViewAppeared();
            MvxAppCompatViewPresenter.ShowPendingFragments(this);
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            MvxAppCompatViewPresenter.Forget(this);
            if (TopActivity.Activity == this)
                TopActivity.Activity = null;
            base.OnDestroy();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            MvxIoCProvider.Instance.Resolve<MvxIntentResultSink>().OnResult(new MvxIntentResultEventArgs(requestCode, resultCode, data));
        }

        static MvxAndroidCurrentTopActivity TopActivity => MvxIoCProvider.Instance.Resolve<MvxAndroidCurrentTopActivity>();
    }

    public abstract class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// Shows its layout, runs the setup once, then the app start.
    /// </summary>
    public abstract class MvxSplashScreenAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        readonly int resourceId;
        bool started;

        protected MvxSplashScreenAppCompatActivity(int resourceId)
        {
            this.resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetupSingleton.EnsureInitialized();
            base.OnCreate(bundle);
            SetContentView(resourceId);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (started)
                return;
            started = true;
            await MvxIoCProvider.Instance.Resolve<IMvxAppStart>().StartAsync();
        }
    }

    /// <summary>
    /// The [Application] base: a new application starts the setup anew.
    /// </summary>
    public abstract class MvxAppCompatApplication<TSetup, TApplication> : Application
        where TSetup : MvxAppCompatSetup<TApplication>, new()
        where TApplication : MvxApplication, new()
    {
        protected MvxAppCompatApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.Reset(() => new TSetup());
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : global::Android.Support.V4.App.Fragment, IMvxBindingContextOwner
    {
        public MvxBindingContext BindingContext { get; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy();
            base.OnDestroy();
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
