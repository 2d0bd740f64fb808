// Stand-in for java.util.concurrent's fixed thread pool: worker threads made by the given
// factory take runnables from one queue in order.
using System.Collections.Concurrent;
using Java.Lang;

namespace Java.Util.Concurrent
{
    public interface IThreadFactory
    {
        Thread NewThread(IRunnable r);
    }

    public interface IExecutor
    {
        void Execute(IRunnable command);
    }

    public interface IExecutorService : IExecutor
    {
    }

    public static class Executors
    {
        public static IExecutorService NewFixedThreadPool(int nThreads, IThreadFactory threadFactory) => new FixedThreadPool(nThreads, threadFactory);

        sealed class FixedThreadPool : Object, IExecutorService
        {
            readonly BlockingCollection<IRunnable> queue = new BlockingCollection<IRunnable>();

            public FixedThreadPool(int nThreads, IThreadFactory threadFactory)
            {
                // All nThreads threads are made and started here, where Java's pool makes them
                // only as tasks arrive.
                for (var i = 0; i < nThreads; i++)
                {
                    threadFactory.NewThread(new Runnable(Work)).Start();
                }
            }

            void Work()
            {
                foreach (var command in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        command.Run();
                    }
                    catch (System.Exception e)
                    {
                        System.Console.Error.WriteLine($"Uncaught exception in pool thread: {e}");
                    }
                }
            }

            public void Execute(IRunnable command) => queue.Add(command);
        }
    }
}
