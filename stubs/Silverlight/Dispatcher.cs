// Stands in for Silverlight's dispatcher and the browser bridge, which can't run here.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue of work: BeginInvoke posts to it, and the plug-in's loop (Run) takes
    /// the work off it one item at a time.
    /// </summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public void BeginInvoke(Action a)
        {
            queue.Add(a);
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            queue.Add(() => d.DynamicInvoke(args));
        }

        /// <summary>
        /// The plug-in's loop: runs the queued work, waiting for more, until the condition holds
        /// and the queue is empty. An exception escaping the work goes to the application.
        /// </summary>
        public void Run(Func<bool> until)
        {
            while (!(until() && queue.Count == 0))
            {
                var work = queue.Take();
                Application.Run(() =>
                {
                    try
                    {
                        work();
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                });
            }
        }
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return new DispatcherSynchronizationContext(dispatcher);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    /// <summary>
    /// The browser would run the script; the stand-in writes it to standard error.
    /// </summary>
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
