/*
 * Supplies data for C++ debugger context actions. The builder creates one provider per C++ file,
 * and each provider captures the name of the function last stepped into, taken from the debugger
 * extension, which may be null.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Extension;
using JetBrains.MelbeTra.Psi.Cpp.Language;
using JetBrains.MelbeTra.Psi.Cpp.Tree;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
  [ContextActionDataBuilder(typeof(CppDkmDebuggerContextActionDataProvider))]
  internal class CppDkmDebuggerContextActionDataBuilder : ContextActionDataBuilderBase<CppLanguage, CppFile>
  {
    public override IContextActionDataProvider BuildFromPsi(ISolution solution, ITextControl textControl, CppFile psiFile)
    {
      return new CppDkmDebuggerContextActionDataProvider(solution, textControl, psiFile);
    }
  }

  public class CppDkmDebuggerContextActionDataProvider : CachedContextActionDataProviderBase<CppFile>
  {
    public CppDkmDebuggerContextActionDataProvider([NotNull] ISolution solution, [NotNull] ITextControl textControl, [NotNull] CppFile psiFile)
      : base(solution, textControl, psiFile)
    {
      // Read once at construction, so later debugger steps do not change the value this provider
      // reports.
      SteppedIntoMethodName = CppDkmIDEDebuggerExtension.SteppedIntoMethodName;
    }

    [CanBeNull]
    public string? SteppedIntoMethodName { get; }
  }
}
