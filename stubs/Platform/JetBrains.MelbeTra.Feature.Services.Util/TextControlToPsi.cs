// Stand-in for the product's code model element at a text control's caret: the code model is an engine, not rebuilt,
// and nothing parses the stand-ins' documents, so no document has a tree and no element is found.
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public static class TextControlToPsi
  {
    public static T GetElement<T>(ISolution solution, ITextControl textControl) where T : class, ITreeNode => null;
  }
}
