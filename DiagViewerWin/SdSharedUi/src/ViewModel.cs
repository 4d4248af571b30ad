using System.Reactive.Disposables;
using ReactiveUI;

namespace Diag.Ui
{
    /// <summary>
    /// A view model that is activated with its view: OnActivated runs when the view is shown, and
    /// OnDeactivation after what it set up is disposed when the view goes.
    /// </summary>
    public abstract class ViewModel : ReactiveObject, IActivatableViewModel
    {
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        protected ViewModel()
        {
            this.WhenActivated(disposables =>
            {
                OnActivated(disposables);
                Disposable.Create(OnDeactivation).DisposeWith(disposables);
            });
        }

        protected virtual void OnActivated(CompositeDisposable disposables)
        {
        }

        protected virtual void OnDeactivation()
        {
        }
    }
}
