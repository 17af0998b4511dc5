// Stand-in for the platform's helpers of tasks: a task that has completed.
using System.Threading.Tasks;

namespace JetBrains.Util.Threading.Tasks
{
  public static class JetTaskEx
  {
    public static Task CompletedTask => Task.CompletedTask;
  }
}
