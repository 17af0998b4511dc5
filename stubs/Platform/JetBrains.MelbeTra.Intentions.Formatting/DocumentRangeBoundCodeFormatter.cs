// Stand-in for the language engine's formatter of a range of a document whose settings are being configured (an
// engine, not rebuilt): the range, the source file and the text control it shows the result in.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class DocumentRangeBoundCodeFormatter : IConfigureFormatContext
  {
    public DocumentRangeBoundCodeFormatter(Lifetime lifetime, ISolution solution, DocumentRange range, IPsiSourceFile sourceFile,
      ITextControl textControl)
    {
      Solution = solution;
      Range = range;
      SourceFile = sourceFile;
      TextControl = textControl;
    }

    public ISolution Solution { get; }

    public DocumentRange Range { get; }

    public IPsiSourceFile SourceFile { get; }

    public ITextControl TextControl { get; }

    public IEnumerable<PsiLanguageType> Languages => new PsiLanguageType[0];
  }
}
