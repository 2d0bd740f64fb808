// Stand-in for java.lang.Thread: a managed background thread that runs Run(), or the runnable
// it was given.
namespace Java.Lang
{
    public class Thread : Object
    {
        readonly System.Threading.Thread thread;
        readonly IRunnable runnable;

        public Thread() : this("Thread")
        {
        }

        public Thread(IRunnable runnable) : this("Thread")
        {
            this.runnable = runnable;
        }

        public Thread(string name)
        {
            Name = name;
            thread = new System.Threading.Thread(Run) { IsBackground = true, Name = name };
        }

        public string Name { get; }

        public bool IsAlive => thread.IsAlive;

        public virtual void Start() => thread.Start();

        public virtual void Run() => runnable?.Run();
    }
}
