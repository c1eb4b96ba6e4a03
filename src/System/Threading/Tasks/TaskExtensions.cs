/*
 * Blocks until the task ends, rethrowing its exception without wrapping it.
 */
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    public static class TaskExtensions
    {
        public static void WaitForCompletion(this Task task)
            => task.GetAwaiter().GetResult();
    }
}
