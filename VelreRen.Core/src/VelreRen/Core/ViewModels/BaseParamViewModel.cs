/*
 * Base for view models that take a typed navigation parameter through an overridable Prepare,
 * which does nothing by default.
 */
using MvvmCross.ViewModels;

namespace VelreRen.Core.ViewModels
{
    public abstract class BaseParamViewModel<TParameter> 
        : BaseViewModel, IMvxViewModel<TParameter>
    {

        #region Navigation related method

        public virtual void Prepare(TParameter parameter)
        {
        }
        #endregion


    }
}
