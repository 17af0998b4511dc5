// Stand-in for the platform's threading service, created as a component so that other components can take it.
namespace JetBrains.Application.Threading
{
  [ShellComponent]
  public sealed class ShellThreading : IThreading
  {
  }
}
