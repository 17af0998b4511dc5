// Stand-in for the profiler's product-specific wording of errors that the core reports by result code.
namespace JetBrains.ProfilingInstance
{
  public interface IResultsHandlersModifier
  {
  }
}
