// Stand-in for java.lang.Thread: a managed background thread that runs Run().
namespace Java.Lang
{
    public class Thread : Object
    {
        readonly System.Threading.Thread thread;

        public Thread() : this("Thread")
        {
        }

        public Thread(string name)
        {
            Name = name;
            thread = new System.Threading.Thread(Run) { IsBackground = true, Name = name };
        }

        public string Name { get; }

        public bool IsAlive => thread.IsAlive;

        public virtual void Start() => thread.Start();

        public virtual void Run()
        {
        }
    }
}
