using System.Collections.ObjectModel;

namespace Elnerex;

/// <summary>
/// A collection that supports data binding and notification
/// </summary>
/// <typeparam name="T">Specifies the type of elements in the collection instance.</typeparam>
[Serializable]
public class ObservableCollectionImpl<T> : ObservableCollection<T>, IObservableCollection<T>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ObservableCollectionImpl{T}"/> class.
    /// </summary>
    public ObservableCollectionImpl() : base () {}

    /// <summary>
    /// Initializes a new instance of the <see cref="ObservableCollectionImpl{T}"/> class that contains elements copied from the specified list.
    /// </summary>
    /// <param name="list">
    /// The list from which the elements are copied.
    /// </param>
    public ObservableCollectionImpl(List<T> list) : base (list) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="ObservableCollectionImpl{T}"/> class that contains elements copied from the specified collection.
    /// </summary>
    /// <param name="collection">
    /// The collection from which the elements are copied.
    /// </param>
    public ObservableCollectionImpl(IEnumerable<T> collection) : base (collection) {}
}
