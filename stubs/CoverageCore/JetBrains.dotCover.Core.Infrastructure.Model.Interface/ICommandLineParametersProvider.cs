// Stand-in for the coverage tool's provider of the command-line parameters of a profiled process; the host providers only
// hand it on.
namespace JetBrains.dotCover.Core.Infrastructure.Model.Interface
{
  public interface ICommandLineParametersProvider
  {
  }
}
