// Stand-in for the ReactiveUI.Wpf package (not served): the WPF view base classes that the XAML
// names under http://reactiveui.net, and ViewModelViewHost, which shows the view registered for its
// ViewModel. Creating the first window or control registers WpfRegistrations.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

namespace ReactiveUI
{
    public class ReactiveWindow<TViewModel> : Window, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(TViewModel), typeof(ReactiveWindow<TViewModel>));

        static ReactiveWindow() => WpfRegistrations.Register();

        public TViewModel? ViewModel
        {
            get => (TViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel?)value;
        }
    }

    public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(TViewModel), typeof(ReactiveUserControl<TViewModel>));

        static ReactiveUserControl() => WpfRegistrations.Register();

        public TViewModel? ViewModel
        {
            get => (TViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel?)value;
        }
    }

    /// <summary>
    /// Shows the view that ViewLocator finds for ViewModel, with ViewModel handed to it; nothing
    /// when there is none.
    /// </summary>
    public class ViewModelViewHost : ContentControl
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(object), typeof(ViewModelViewHost),
                new PropertyMetadata(null, (host, e) => ((ViewModelViewHost)host).Show(e.NewValue)));

        public object? ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private void Show(object? viewModel)
        {
            var view = viewModel == null ? null : ViewLocator.Current.ResolveView(viewModel);
            if (view != null)
            {
                view.ViewModel = viewModel;
            }
            Content = view;
        }
    }
}
