// Stand-in for UniRx: reactive types whose operators are handed on to System.Reactive.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UniRx
{
    public readonly struct Unit
    {
        public static readonly Unit Default = default;
    }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new();

        public void OnNext(T value) => _inner.OnNext(value);
        public void OnError(Exception error) => _inner.OnError(error);
        public void OnCompleted() => _inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.Dispose();
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    // Subscribers get the current value at once, then each change (by EqualityComparer).
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        private readonly System.Reactive.Subjects.BehaviorSubject<T> _inner;

        public ReactiveProperty() : this(default) { }
        public ReactiveProperty(T initialValue) => _inner = new(initialValue);

        public T Value
        {
            get => _inner.Value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_inner.Value, value))
                {
                    _inner.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
    }

    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }
        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// UniRx's replace event also carries OldValue; this one has only Key and NewValue.
    /// </summary>
    public readonly struct DictionaryReplaceEvent<TKey, TValue>
    {
        public DictionaryReplaceEvent(TKey key, TValue newValue)
        {
            Key = key;
            NewValue = newValue;
        }

        public TKey Key { get; }
        public TValue NewValue { get; }
    }

    public interface IReadOnlyReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        TValue this[TKey key] { get; }
        bool TryGetValue(TKey key, out TValue value);
        IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace();
    }

    // A Dictionary whose indexer (also through IDictionary) reports replacing an existing key.
    public class ReactiveDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IDictionary<TKey, TValue>,
        IReadOnlyReactiveDictionary<TKey, TValue>
    {
        private readonly System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>> _replace = new();

        public ReactiveDictionary() { }
        public ReactiveDictionary(Dictionary<TKey, TValue> dictionary) : base(dictionary, dictionary.Comparer) { }

        /// <summary>
        /// Only this indexer reports, and only for keys already present. Setting through a
        /// Dictionary&lt;TKey, TValue&gt; reference reports nothing, and neither do Add, Remove or
        /// Clear. UniRx's ReactiveDictionary also offers ObserveAdd, ObserveRemove and
        /// ObserveReset.
        /// </summary>
        public new TValue this[TKey key]
        {
            get => base[key];
            set
            {
                var replaced = ContainsKey(key);
                base[key] = value;
                if (replaced)
                {
                    _replace.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, value));
                }
            }
        }

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() => _replace;
    }

    // Disposes what it holds on Dispose and on Remove/Clear; anything added later is disposed at once.
    public sealed class CompositeDisposable : Collection<IDisposable>, IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            _disposed = true;
            Clear();
        }

        protected override void InsertItem(int index, IDisposable item)
        {
            if (_disposed)
            {
                item.Dispose();
                return;
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            item.Dispose();
        }

        protected override void ClearItems()
        {
            var items = new List<IDisposable>(this);
            base.ClearItems();
            items.ForEach(d => d.Dispose());
        }
    }

    public static class Observable
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            System.Reactive.Linq.Observable.Where(source, predicate);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) =>
            System.Reactive.Linq.Observable.Select(source, selector);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) =>
            System.Reactive.Linq.Observable.Take(source, count);

        public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source) =>
            System.Reactive.Linq.Observable.Skip(source, 1);
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = component.GetComponent<DisposeOnDestroyTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<DisposeOnDestroyTrigger>();
            }
            trigger.Add(disposable);
            return disposable;
        }
    }

    // The disposables live outside the component, so a clone made by Instantiate does not share them.
    internal sealed class DisposeOnDestroyTrigger : MonoBehaviour
    {
        private static readonly ConditionalWeakTable<DisposeOnDestroyTrigger, CompositeDisposable> _held = new();

        internal void Add(IDisposable disposable) => _held.GetOrCreateValue(this).Add(disposable);

        private void OnDestroy()
        {
            if (_held.TryGetValue(this, out var held))
            {
                held.Dispose();
            }
        }
    }
}
