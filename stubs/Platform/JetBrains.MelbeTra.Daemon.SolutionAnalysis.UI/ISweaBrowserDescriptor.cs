// Stand-in for the product's mark of the browser descriptor of the solution-wide analysis' issues.
namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface ISweaBrowserDescriptor
  {
  }
}
