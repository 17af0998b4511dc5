// Stand-in for the platform's decorator of diagnostics: it may replace a diagnostic before it is collected.
namespace JetBrains.ProjectModel.Features.Diagnostics
{
  public interface IDiagnosticDecorator
  {
    IDiagnostic Decorate(IDiagnostic diagnostic);
  }
}
