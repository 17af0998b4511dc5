/*
 * Exposes, as an observable property, the Visual Studio mapping tag spans of statement coverage
 * tags that are currently active.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  public interface IVsDocumentCoverageMarkupActiveTagsProvider
  {
    [NotNull]
    IProperty<IEnumerable<IMappingTagSpan<VsStatementCoverageTag>>> ActiveTags { get; }
  }
}
