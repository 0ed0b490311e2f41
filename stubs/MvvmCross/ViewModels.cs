// Stand-in for MvvmCross 6 (MvvmCross.ViewModels, MvvmCross.Core): view models, their lifecycle,
// property change notification, observable collections and the application with its start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        /// <summary>
        /// Raises the event synchronously on the calling thread. MvvmCross instead marshals
        /// PropertyChanged to the UI thread by default.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public interface IMvxViewModel
    {
        void Start();
        void Prepare();
        Task Initialize();
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Start() { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }
        protected virtual void ReloadFromBundle(IMvxBundle state) { }
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }
        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }
        public MvxViewModelRequest(Type viewModelType) { ViewModelType = viewModelType; }

        public Type ViewModelType { get; set; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModel) : base(viewModel.GetType())
        {
            ViewModelInstance = viewModel;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        /// <summary>
        /// The hint is ignored here; MvvmCross passes it on when navigating to the first view
        /// model.
        /// </summary>
        public Task StartAsync(object hint = null) =>
            MvxIoCProvider.Instance.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
    }

    public abstract class MvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>
        /// The concrete classes of the application's own assembly.
        /// </summary>
        protected IEnumerable<Type> CreatableTypes() =>
            GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructors().Any());

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel =>
            MvxIoCProvider.Instance.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }
}
