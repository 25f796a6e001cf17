using System.Collections.Specialized;
using System.ComponentModel;

namespace Elnerex;

/// <summary>
/// A collection that notifies its listeners of added and removed items and of changed properties.
/// </summary>
/// <typeparam name="T">Specifies the type of elements in the collection instance.</typeparam>
public interface IObservableCollection<T> : IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    /// <summary>
    /// Gets the number of elements contained in the collection.
    /// </summary>
    new int Count { get; }

    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    new T this[int index] { get; set; }
}
