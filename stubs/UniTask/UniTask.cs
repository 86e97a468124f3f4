// Stand-in for UniTask (Cysharp.Threading.Tasks): an awaitable task type whose waits are completed in the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Only Update exists here, and every wait is checked at the same point of the frame whatever
    /// timing it is given; UniTask has many more timings, such as FixedUpdate and PostLateUpdate.
    /// </summary>
    public enum PlayerLoopTiming
    {
        Update
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task _task;

        public UniTask(Task task)
        {
            _task = task;
        }

        /// <summary>
        /// This is backed by a Task, so the same value can be awaited more than once here, while a
        /// UniTask may be awaited only once.
        /// </summary>
        public TaskAwaiter GetAwaiter() => (_task ?? Task.CompletedTask).GetAwaiter();

        // Drops the result; a failure other than cancellation is logged.
        public void Forget() => _task?.ContinueWith(t => Debug.LogException(t.Exception.InnerException),
            TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount;
            float left = (float)delayTimeSpan.TotalSeconds;
            return UniTaskLoop.Wait(() => Time.frameCount > frame
                && (left -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) <= 0, cancellationToken);
        }

        public static UniTask Yield() => Yield(PlayerLoopTiming.Update);

        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount;
            return UniTaskLoop.Wait(() => Time.frameCount > frame, cancellationToken);
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default) => UniTaskLoop.Wait(predicate, cancellationToken);
    }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;

        public static UniTaskMethodBuilder Create() => default;

        public UniTask Task => new UniTask(_builder.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            _builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);

        public void SetResult() => _builder.SetResult();

        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    // The pending waits, checked once a frame by the engine.
    internal static class UniTaskLoop
    {
        private static readonly List<(Func<bool> Done, CancellationToken Token, TaskCompletionSource Source)> _waits =
            new List<(Func<bool>, CancellationToken, TaskCompletionSource)>();

        internal static UniTask Wait(Func<bool> done, CancellationToken token)
        {
            var source = new TaskCompletionSource();
            _waits.Add((done, token, source));
            return new UniTask(source.Task);
        }

        internal static void Update()
        {
            foreach (var (done, token, source) in _waits.ToArray())
            {
                try
                {
                    if (token.IsCancellationRequested)
                        source.TrySetCanceled(token);
                    else if (done())
                        source.TrySetResult();
                }
                catch (Exception e)
                {
                    source.TrySetException(e);
                }
            }
            _waits.RemoveAll(w => w.Source.Task.IsCompleted);
        }

        internal static void Reset() => _waits.Clear();
    }
}
