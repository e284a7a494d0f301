// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): the app's main thread.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms
{
    public static class MainLoop
    {
        static readonly LoopContext loop = new LoopContext();

        public static void Run(Action action) => loop.Run(action);
    }

    sealed class LoopContext : SynchronizationContext
    {
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(120);
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        readonly object gate = new object(), runGate = new object();
        readonly Thread thread;
        int operations;
        bool busy;
        Exception error;

        public LoopContext()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "MainLoop" };
            thread.Start();
        }

        public void Run(Action action)
        {
            if (Thread.CurrentThread == thread)
            {
                action();
                return;
            }
            lock (runGate)
            {
                Post(_ => action(), null);
                var deadline = DateTime.UtcNow + Limit;
                Exception caught;
                lock (gate)
                {
                    while (queue.Count > 0 || busy || operations > 0)
                    {
                        var left = deadline - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero)
                        {
                            throw new TimeoutException($"The main loop was not idle after {Limit.TotalSeconds} s");
                        }
                        Monitor.Wait(gate, left);
                    }
                    caught = error;
                    error = null;
                }
                if (caught != null)
                {
                    ExceptionDispatchInfo.Capture(caught).Throw();
                }
            }
        }

        /// <summary>
        /// Unlike the base SynchronizationContext, which hands the callback to the thread pool,
        /// this queues it for the single loop thread to run in order.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The base class runs the callback on the calling thread; this one runs it on the loop
        /// thread and blocks until it ends, rethrowing its exception.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread)
            {
                d(state);
                return;
            }
            Exception caught = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        caught = e;
                    }
                    done.Set();
                }, null);
                done.Wait();
            }
            if (caught != null)
            {
                ExceptionDispatchInfo.Capture(caught).Throw();
            }
        }

        /// <summary>
        /// The base class does nothing here; this count must fall to zero before Run returns.
        /// </summary>
        public override void OperationStarted()
        {
            lock (gate)
            {
                operations++;
            }
        }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                operations--;
                Monitor.PulseAll(gate);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (gate)
                {
                    while (queue.Count == 0)
                    {
                        Monitor.Wait(gate);
                    }
                    item = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception e)
                {
                    lock (gate)
                    {
                        error ??= e;
                    }
                }
                lock (gate)
                {
                    busy = false;
                    Monitor.PulseAll(gate);
                }
            }
        }
    }
}
