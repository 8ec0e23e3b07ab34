// Stand-in for UnityWeld (UnityWeld.Binding): the Binding attribute that marks what views bind to,
// and the observable list that bound collections use.
using System;
using System.Collections.ObjectModel;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class BindingAttribute : Attribute
    {
    }

    /// <summary>A list that raises collection-changed events for the views bound to it.</summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
    }
}
