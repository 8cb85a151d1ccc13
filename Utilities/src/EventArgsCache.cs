/*
 * Shared, prebuilt event-args for Count, indexer "Item[]" and collection reset notifications, so
 * change notifiers can raise them without allocating new instances each time.
 */
namespace Utilities
{
	using System.ComponentModel;
	using System.Collections.Specialized;

	internal static class EventArgsCache
	{
		internal static readonly PropertyChangedEventArgs CountPropertyChanged = new PropertyChangedEventArgs("Count");
		internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new PropertyChangedEventArgs("Item[]");
		internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
	}
}
