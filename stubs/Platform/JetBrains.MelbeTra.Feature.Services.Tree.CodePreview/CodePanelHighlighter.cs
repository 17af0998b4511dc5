// Stand-in for the product's highlighter of a code preview: a range of the shown text, marked by how the code there
// uses what it refers to (read, written, used).
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public class CodePanelHighlighter : IHighlighter
  {
    private readonly DocumentRange myRange;

    /// <summary>The attribute id, if any, is the look of the highlighter in place of the access's own.</summary>
    public CodePanelHighlighter(DocumentRange range, ReferenceAccessType accessType, ISolution solution, string attributeId, HihglighterContext context)
    {
      myRange = range;
      AccessType = accessType;
      AttributeId = attributeId;
    }

    public TextRange Range => myRange.TextRange;

    public ReferenceAccessType AccessType { get; }

    public string AttributeId { get; }

    public object ToolTip => null;
  }
}
