// Stand-in for the platform's descriptor of a file kept from before a transaction that moves or renames it: stored, then
// taken back once.
using System.Runtime.CompilerServices;

namespace JetBrains.ProjectModel.Search
{
  public static class ProjectFileSearchDescriptorBeforeTransactionEx
  {
    private static readonly ConditionalWeakTable<IProjectFile, IProjectFileSearchDescriptor> ourStored = new ConditionalWeakTable<IProjectFile, IProjectFileSearchDescriptor>();

    public static void CreateAndStoreProjectFileSearchDescriptorBeforeTransactionStarted(this IProjectFile file)
    {
      lock (ourStored)
      {
        ourStored.Remove(file);
        ourStored.Add(file, (IProjectFileSearchDescriptor) file.ToProjectModelElementSearchDescriptor());
      }
    }

    /// <summary>Null when none was stored; the descriptor stays stored.</summary>
    public static IProjectFileSearchDescriptor TryGetProjectFileSearchDescriptorBeforeTransactionStarted(this IProjectFile file)
    {
      lock (ourStored)
        return ourStored.TryGetValue(file, out var descriptor) ? descriptor : null;
    }

    /// <summary>Null when none was stored.</summary>
    public static IProjectFileSearchDescriptor TryGetAndClearProjectFileSearchDescriptorBeforeTransactionStarted(this IProjectFile file)
    {
      lock (ourStored)
      {
        if (!ourStored.TryGetValue(file, out var descriptor))
          return null;
        ourStored.Remove(file);
        return descriptor;
      }
    }
  }
}
