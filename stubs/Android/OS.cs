// Stand-in for Android.OS: one main looper thread with a SynchronizationContext, handlers and
// messages, bundles, binders and the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// The app's process ends; the device stand-in ends with it.
        /// </summary>
        public static void KillProcess(int pid)
        {
            // The pid is ignored: this always ends the current process, with exit code 0.
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }

    /// <summary>
    /// Runs queued work one item at a time on its own thread, in due-time order.
    /// </summary>
    public sealed class Looper
    {
        [ThreadStatic] private static Looper _current;
        private readonly List<(long Due, long Sequence, Action Action, Handler Handler, int What)> _queue = new List<(long, long, Action, Handler, int)>();
        private long _sequence;
        private bool _running;

        private Looper() { }

        public static Looper MainLooper { get; private set; }
        public static Looper MyLooper() => _current;

        public Thread Thread { get; private set; }

        /// <summary>
        /// Raised on the looper thread for a failure that escaped a queued item.
        /// </summary>
        public event Action<Exception> UnhandledException;

        public static Looper StartMainLooper()
        {
            var looper = new Looper();
            var ready = new ManualResetEventSlim();
            looper.Thread = new Thread(() =>
            {
                _current = looper;
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(looper));
                ready.Set();
                looper.Loop();
            }) { IsBackground = true, Name = "main" };
            looper.Thread.Start();
            ready.Wait();
            return MainLooper = looper;
        }

        public bool IsCurrentThread => Thread == System.Threading.Thread.CurrentThread;

        /// <summary>
        /// True when nothing runs and nothing is queued, delayed work included.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                lock (_queue)
                    return !_running && _queue.Count == 0;
            }
        }

        public void Post(Action action, long delayMillis = 0, Handler handler = null, int what = 0)
        {
            lock (_queue)
            {
                _queue.Add((Environment.TickCount64 + delayMillis, _sequence++, action, handler, what));
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Runs the action on the looper thread and waits for it.
        /// </summary>
        public void Send(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception ex) { failure = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (failure != null)
                throw failure;
        }

        internal void Remove(Handler handler, int what)
        {
            lock (_queue)
                _queue.RemoveAll(item => item.Handler == handler && item.What == what);
        }

        private void Loop()
        {
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (true)
                    {
                        var next = _queue.OrderBy(i => i.Due).ThenBy(i => i.Sequence).FirstOrDefault();
                        var wait = next.Action == null ? Timeout.Infinite : next.Due - Environment.TickCount64;
                        if (next.Action != null && wait <= 0)
                        {
                            _queue.Remove(next);
                            action = next.Action;
                            _running = true;
                            break;
                        }
                        Monitor.Wait(_queue, (int)Math.Min(wait, int.MaxValue));
                    }
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // The failure goes to UnhandledException and the loop goes on to the next
                    // item; on Android an uncaught exception on the main thread ends the app.
                    UnhandledException?.Invoke(ex);
                }
                finally
                {
                    lock (_queue)
                        _running = false;
                }
            }
        }
    }

    internal class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        public LooperSynchronizationContext(Looper looper) => _looper = looper;

        public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => _looper.Send(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public Java.Lang.Object Obj { get; set; }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        /// <summary>
        /// A thread with no looper of its own falls back to the main looper here; Android throws
        /// when a handler is made on a thread without a looper.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }

        public Handler(Looper looper) => _looper = looper;

        public virtual void HandleMessage(Message msg) { }

        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { What = what, Obj = obj };

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            _looper.Post(() => HandleMessage(msg), delayMillis, this, msg.What);
            return true;
        }

        public void RemoveMessages(int what) => _looper.Remove(this, what);
    }
}
