// Stand-in for the platform's arguments of the end of a modification of files made writable.
namespace JetBrains.ProjectModel.Model2.Transaction
{
  public sealed class ModificationFinishedEventArgs
  {
  }
}
