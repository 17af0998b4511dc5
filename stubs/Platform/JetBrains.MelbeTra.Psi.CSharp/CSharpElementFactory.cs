// Stand-in for the product's maker of C# code model nodes from text (the code model is an engine, not rebuilt: here it
// can parse nothing, and says so).
using System;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp
{
  public class CSharpElementFactory
  {
    private CSharpElementFactory()
    {
    }

    public static CSharpElementFactory GetInstance(ITreeNode context) => new CSharpElementFactory();

    public static CSharpElementFactory GetInstance(IPsiModule module, bool applyCodeFormatter = false) => new CSharpElementFactory();

    private static Exception NoParser(string text) => new NotSupportedException("No C# parser is here to make code of: " + text);

    public ITypeUsage CreateTypeUsage(string typeText) => throw NoParser(typeText);

    public ICSharpExpression CreateExpression(string format, params object[] args) => throw NoParser(format);

    public ICSharpExpression CreateExpressionAsIs(string text) => throw NoParser(text);

    public ICSharpExpression CreateReferenceExpression(string format, params object[] args) => throw NoParser(format);

    public ITreeNode CreateStatement(string format, params object[] args) => throw NoParser(format);

    /// <summary>The reference name of the text: none can be made with no parser, which the factory's failure tells.</summary>
    public IReferenceName CreateReferenceName(string text) => throw new ElementFactoryException("No C# parser is here to make a reference name of: " + text);
  }
}
