// Stand-in for the language engine's scopes that code cleanup runs on (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Features.Altering.CodeCleanup
{
  public enum ActionScope
  {
    Selection,
    SingleFile,
    SelectedFiles,
    Directory,
    WholeSolution
  }
}
