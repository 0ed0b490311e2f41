// Stand-in for MvvmCross 6 (MvvmCross.Navigation, MvvmCross.Presenters): the navigation service
// builds each view model, runs its lifecycle and hands the request to the platform's presenter.
using System;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Presenters.Attributes
{
    public abstract class MvxBasePresentationAttribute : Attribute
    {
    }

    public interface IMvxOverridePresentationAttribute
    {
        MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        IMvxViewPresenter Presenter => MvxIoCProvider.Instance.Resolve<IMvxViewPresenter>();

        public Task Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            var viewModel = (IMvxViewModel)MvxIoCProvider.Instance.IoCConstruct(typeof(TViewModel));
            viewModel.Start();
            viewModel.Prepare();
            return Show(viewModel);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)MvxIoCProvider.Instance.IoCConstruct(typeof(TViewModel));
            viewModel.Start();
            viewModel.Prepare();
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        /// <summary>
        /// Initialize runs while the view is shown, as MvvmCross does; the returned task ends
        /// when the presenter has shown the view.
        /// </summary>
        async Task Show(IMvxViewModel viewModel)
        {
            var initialize = viewModel.Initialize();
            await Presenter.Show(new MvxViewModelInstanceRequest(viewModel));
            await initialize;
        }

        public Task<bool> Close(IMvxViewModel viewModel) => Presenter.Close(viewModel);
    }
}
