// Stand-in for ReactiveUI.Fody's [Reactive] attribute (the package is not served). The weaver in
// stubs/ReactiveUI.Fody makes each property that carries it raise ReactiveUI's change notification.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
