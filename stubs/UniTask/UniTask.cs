// Stand-in for UniTask (Cysharp.Threading.Tasks): tasks whose waits resume inside the stub player loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        /// <summary>
        /// Backed by a Task, so it can be awaited any number of times; a real UniTask may be
        /// awaited only once.
        /// </summary>
        private readonly Task _task;

        public UniTask(Task task) => _task = task;

        // ConfigureAwait(false): never posted to a captured context, so it resumes inline in the player loop.
        public ConfiguredTaskAwaitable.ConfiguredTaskAwaiter GetAwaiter() =>
            (_task ?? Task.CompletedTask).ConfigureAwait(false).GetAwaiter();

        internal static void Report(Exception e)
        {
            if (e is not OperationCanceledException)
            {
                Debug.LogException(e);
            }
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            CancellationToken cancellationToken = default)
        {
            var start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            var (frame, seconds) = (Time.frameCount, (float)delayTimeSpan.TotalSeconds);
            // As UniTask's, the frame it starts in never counts, so even a zero delay waits a frame.
            return Waiters.Add(Waiters.Update, () => Time.frameCount != frame
                && (ignoreTimeScale ? Time.unscaledTime : Time.time) - start >= seconds, cancellationToken);
        }

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false,
            CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromSeconds(duration), ignoreTimeScale, cancellationToken);

        public static UniTask WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default) =>
            Waiters.Add(Waiters.Update, predicate, cancellationToken);

        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default) =>
            Waiters.Add(Waiters.EndOfFrame, null, cancellationToken);
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> _task;

        public UniTask(Task<T> task) => _task = task;

        public ConfiguredTaskAwaitable<T>.ConfiguredTaskAwaiter GetAwaiter() =>
            (_task ?? Task.FromResult(default(T))).ConfigureAwait(false).GetAwaiter();
    }

    // Like UniTask's own: Forget does nothing, the builder reports the method's exceptions itself.
    [AsyncMethodBuilder(typeof(UniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public static class UniTaskExtensions
    {
        // Polled from the player loop, so the caller resumes there whoever completes the task.
        public static async UniTask AsUniTask(this Task task)
        {
            if (!task.IsCompleted)
            {
                await UniTask.WaitUntil(() => task.IsCompleted);
            }
            await task;
        }
    }

    // Pending waits, checked in PlayerLoop.OnUpdate / OnEndOfFrame; completing one runs its continuation inline.
    internal static class Waiters
    {
        internal const int Update = 0, EndOfFrame = 1;

        private sealed class Waiter
        {
            internal readonly TaskCompletionSource Source = new();
            internal Func<bool> Done;
            internal CancellationToken Token;
        }

        private static readonly List<Waiter>[] _lists = { new(), new() };

        static Waiters()
        {
            PlayerLoop.OnUpdate += () => Run(Update);
            PlayerLoop.OnEndOfFrame += () => Run(EndOfFrame);
            PlayerLoop.OnReset += () => Array.ForEach(_lists, list => list.Clear());
        }

        internal static UniTask Add(int timing, Func<bool> done, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return new UniTask(Task.FromCanceled(token));
            }
            var waiter = new Waiter { Done = done, Token = token };
            _lists[timing].Add(waiter);
            return new UniTask(waiter.Source.Task);
        }

        // Waits added while running (by continuations) are first checked on the next run.
        // A foreign synchronization context (a test runner's) would make the task post continuations away.
        private static void Run(int timing)
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            var running = _lists[timing];
            _lists[timing] = new List<Waiter>();
            try
            {
                running.RemoveAll(Step);
            }
            finally
            {
                running.AddRange(_lists[timing]);
                _lists[timing] = running;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static bool Step(Waiter w)
        {
            if (w.Token.IsCancellationRequested)
            {
                w.Source.TrySetCanceled(w.Token);
                return true;
            }
            try
            {
                if (w.Done != null && !w.Done())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                w.Source.TrySetException(e);
                return true;
            }
            w.Source.TrySetResult();
            return true;
        }
    }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _b;

        public static UniTaskMethodBuilder Create() => default;
        public UniTask Task => new(_b.Task);
        public void Start<TM>(ref TM m) where TM : IAsyncStateMachine => _b.Start(ref m);
        public void SetStateMachine(IAsyncStateMachine m) => _b.SetStateMachine(m);
        public void SetResult() => _b.SetResult();
        public void SetException(Exception e) => _b.SetException(e);
        public void AwaitOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : INotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitOnCompleted(ref a, ref m);
        public void AwaitUnsafeOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : ICriticalNotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitUnsafeOnCompleted(ref a, ref m);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _b;

        public static UniTaskMethodBuilder<T> Create() => default;
        public UniTask<T> Task => new(_b.Task);
        public void Start<TM>(ref TM m) where TM : IAsyncStateMachine => _b.Start(ref m);
        public void SetStateMachine(IAsyncStateMachine m) => _b.SetStateMachine(m);
        public void SetResult(T result) => _b.SetResult(result);
        public void SetException(Exception e) => _b.SetException(e);
        public void AwaitOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : INotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitOnCompleted(ref a, ref m);
        public void AwaitUnsafeOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : ICriticalNotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitUnsafeOnCompleted(ref a, ref m);
    }

    public struct UniTaskVoidMethodBuilder
    {
        private AsyncTaskMethodBuilder _b;

        public static UniTaskVoidMethodBuilder Create() => default;
        public UniTaskVoid Task => default;
        public void Start<TM>(ref TM m) where TM : IAsyncStateMachine => _b.Start(ref m);
        public void SetStateMachine(IAsyncStateMachine m) => _b.SetStateMachine(m);
        public void SetResult() => _b.SetResult();
        public void SetException(Exception e)
        {
            UniTask.Report(e);
            _b.SetResult();
        }
        public void AwaitOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : INotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitOnCompleted(ref a, ref m);
        public void AwaitUnsafeOnCompleted<TA, TM>(ref TA a, ref TM m)
            where TA : ICriticalNotifyCompletion where TM : IAsyncStateMachine =>
            _b.AwaitUnsafeOnCompleted(ref a, ref m);
    }
}
