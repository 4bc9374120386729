// Stand-in for the application-server runtime (VALRELIO.Runtime): the host calls OnStart on its
// listeners once at start. The real runtime is not available; this is only what the library uses.
namespace VALRELIO.Runtime.Core
{
    /// <summary>
    /// What the host passes to a listener when it starts.
    /// </summary>
    public class RuntimeEventArgs
    {
    }

    /// <summary>
    /// Base of the listeners that the host calls at start.
    /// </summary>
    public abstract class AbstractRuntimeListener
    {
        public virtual void OnStart(RuntimeEventArgs e)
        {
        }
    }
}
