// Part of the ReactiveUI.Wpf stand-in: what ReactiveUI needs to work with WPF elements. Views are
// activated while loaded, a change of a dependency property is observed through its descriptor, and
// RxApp.MainThreadScheduler runs on the dispatcher of the thread that makes the first view.
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Splat;

namespace ReactiveUI
{
    public static class WpfRegistrations
    {
        private static bool _registered;

        public static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;
            RxApp.MainThreadScheduler = new SynchronizationContextScheduler(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
            Locator.CurrentMutable.RegisterConstant(new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            Locator.CurrentMutable.RegisterConstant(new DependencyPropertyObservable(), typeof(ICreatesObservableForProperty));
        }

        private class ActivationForViewFetcher : IActivationForViewFetcher
        {
            public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

            public IObservable<bool> GetActivationForView(IActivatableView view)
            {
                var element = (FrameworkElement)view;
                var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true);
                var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false);
                return loaded.Merge(unloaded).StartWith(element.IsLoaded).DistinctUntilChanged();
            }
        }

        private class DependencyPropertyObservable : ICreatesObservableForProperty
        {
            public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
            {
                return !beforeChanged && FindProperty(type, propertyName) != null ? 6 : 0;
            }

            public IObservable<IObservedChange<object, object?>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
            {
                var descriptor = DependencyPropertyDescriptor.FromProperty(FindProperty(sender.GetType(), propertyName), sender.GetType());
                return Observable.Create<IObservedChange<object, object?>>(observer =>
                {
                    EventHandler handler = (_, _) => observer.OnNext(new ObservedChange<object, object?>(sender, expression, default));
                    descriptor.AddValueChanged(sender, handler);
                    return () => descriptor.RemoveValueChanged(sender, handler);
                });
            }

            private static DependencyProperty? FindProperty(Type type, string propertyName)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    if (t.GetField(propertyName + "Property")?.GetValue(null) is DependencyProperty property)
                    {
                        return property;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// In this stub, Events() offers only MouseDoubleClick. ReactiveUI's events packages generate
    /// an observable for each event of the control.
    /// </summary>
    public static class EventsExtensions
    {
        public static ControlEvents Events(this Control control) => new ControlEvents(control);
    }

    public class ControlEvents
    {
        private readonly Control _control;

        public ControlEvents(Control control)
        {
            _control = control;
        }

        public IObservable<MouseButtonEventArgs> MouseDoubleClick =>
            Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(h => _control.MouseDoubleClick += h, h => _control.MouseDoubleClick -= h)
                .Select(e => e.EventArgs);
    }
}
