// Stand-in for the product's service of a language that gives the ranges a code preview shows around a node.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public interface IPreviewRangeBuilder
  {
    IEnumerable<DocumentRange> BuildRanges(ITreeNode node);
  }
}
