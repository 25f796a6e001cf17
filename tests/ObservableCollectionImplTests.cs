/*
 * Checks that adding an item through the interface raises an Add notification carrying that item
 * and stores it as the only element, at index zero.
 */
using System.Collections.Specialized;
using Elnerex;

public class ObservableCollectionImplTests
{
    [Fact]
    public void AddRaisesCollectionChanged()
    {
        IObservableCollection<int> c = new ObservableCollectionImpl<int>();
        NotifyCollectionChangedEventArgs args = null;
        // The handler keeps only the latest event args, so the assertions see the notification
        // from the last change.
        c.CollectionChanged += (s, e) => args = e;
        c.Add(5);
        Assert.Equal(NotifyCollectionChangedAction.Add, args.Action);
        Assert.Equal(5, args.NewItems[0]);
        Assert.Equal(1, c.Count);
        Assert.Equal(5, c[0]);
    }
}
