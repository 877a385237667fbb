using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Galrovel.Common.BindableEntity
{
    /// <summary>
    /// A bindable view with a predicate filter besides the string one, and a Refresh that filters and sorts anew.
    /// </summary>
    public interface IBindingListView : System.ComponentModel.IBindingListView, ICancelAddNew, IRaiseItemChangedEvents
    {
        void Refresh();

        bool IsFiltered { get; }

        new Predicate<object> Filter { get; set; }
    }

    /// <summary>
    /// The typed form of <see cref="IBindingListView"/>.
    /// </summary>
    public interface IBindingListView<T> : IBindingListView, IList<T>
    {
        new Predicate<T> Filter { get; set; }
    }
}
