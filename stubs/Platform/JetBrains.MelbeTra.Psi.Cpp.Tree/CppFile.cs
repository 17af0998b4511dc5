// Stand-in for the tree of a C++ file of the code model (the language engine is not rebuilt: nothing parses C++ here,
// so the tree holds only its text).
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Cpp.Tree
{
  public class CppFile : IFile
  {
    private readonly string myText;

    public CppFile(string text)
    {
      myText = text;
    }

    public ITreeNode Parent => null;

    public string GetText() => myText;

    public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
  }
}
