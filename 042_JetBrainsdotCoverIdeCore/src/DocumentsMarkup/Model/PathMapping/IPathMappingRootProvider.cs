/*
 * Declares an internal contract for registering a path-mapping root consumer for the span of a
 * given lifetime.
 */
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.PathMapping
{
  using JetBrains.Lifetimes;
  using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup.PathMapping;

  internal interface IPathMappingRootProvider
  {
    /// <summary>
    /// Implementations decide what the consumer receives and when; the interface fixes only the
    /// registration call.
    /// </summary>
    void RegisterPathMappingRootConsumer(
      Lifetime lifetime, IPathMappingRootConsumer consumer);
  }
}
