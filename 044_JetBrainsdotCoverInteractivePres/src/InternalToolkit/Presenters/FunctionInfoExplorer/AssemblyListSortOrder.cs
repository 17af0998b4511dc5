/*
 * Two orders for the assembly list: by metadata index or by full name.
 */
namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.FunctionInfoExplorer
{
  public enum AssemblyListSortOrder
  {
    MetadataIndex,
    FullName
  }
}
