/*
 * Declares the kinds of list change and a generic handler delegate that takes a sender and
 * ListChangedEventArgs.
 */
namespace SplineMesh {
public enum ListChangeType {
	Add,
	Insert,
	Remove,
	clear,
}
public delegate void ListChangeHandler<T>(object sender, ListChangedEventArgs<T> args);
}
