// Stand-in for UniRx: Subject, CompositeDisposable, Subscribe and AddTo, handing the work to System.Reactive.
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private IObserver<T>[] _observers = new IObserver<T>[0];

        // Every observer subscribed when a value goes out gets it, even one disposed on the way.
        public void OnNext(T value)
        {
            foreach (IObserver<T> observer in _observers)
                observer.OnNext(value);
        }

        public void OnCompleted()
        {
            foreach (IObserver<T> observer in _observers)
                observer.OnCompleted();
        }

        public void OnError(Exception error)
        {
            foreach (IObserver<T> observer in _observers)
                observer.OnError(error);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers = _observers.Append(observer).ToArray();
            return Disposable.Create(() => _observers = _observers.Where(o => o != observer).ToArray());
        }
    }

    public class CompositeDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item) => _inner.Add(item);

        public void Dispose() => _inner.Dispose();
    }

    public static class ObserveExtensions
    {
        // Takes a Subject rather than IObservable, so it wins over System.ObservableExtensions.Subscribe.
        public static IDisposable Subscribe<T>(this Subject<T> subject, Action<T> onNext) =>
            subject.Subscribe(Observer.Create(onNext));

        public static IDisposable AddTo(this IDisposable disposable, CompositeDisposable container)
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's object is destroyed, at once if it already is.
        public static IDisposable AddTo(this IDisposable disposable, Component component)
        {
            if (component == null)
                disposable.Dispose();
            else
                component.gameObject.Destroyed += disposable.Dispose;
            return disposable;
        }
    }
}
