/*
 * Sets the page title from the "Happiness" resource key and adds nothing else to BaseViewModel.
 */
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.Commands;
using VelreRen.Core.Models;
using AppBussinessEntities.Model;
using Newtonsoft.Json;

namespace VelreRen.Core.ViewModels
{
    public class Tab4ViewModel : BaseViewModel
    {
        public Tab4ViewModel()
        {
            PageTitle = this["Happiness"];
        }

    }
}
