// Stand-in for the web linters' manager (an engine, not rebuilt): a rule's severity written to the linter's
// configuration of the file.
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Web.Linters.LinterManagement
{
  public interface ILinterManager
  {
    void ConfigureRule(IPsiSourceFile sourceFile, string problem, Severity severity);
  }
}
