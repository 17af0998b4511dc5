/*
 * C# context action that opens the regular expression editor for the string literal under the
 * caret. IsAvailable accepts the selected string literal owner only when all of these hold: it has
 * a source file, it consists of exactly one literal, and that literal is a plain literal
 * expression or a trivial interpolated string. Its document range must also be valid, and the CLR
 * regex language must yield a regular expression PSI file for that range. ExecutePsiTransaction
 * looks the owner up again and passes it to the RegularExpressionEditorPsi component.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Feature.Services.CSharp.Analyses.Bulbs;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.RegExp.ClrRegex;
using JetBrains.MelbeTra.Psi.RegExp.ClrRegex.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.RegExp.Editor.ContextAction
{
  [ContextActionAttribute(Group = "C#", Name = "Validate regular expression", Description = "Open manager to validate regular expression")]
  public class ValidateRegularExpressionAction : ContextActionBase
  {
    [NotNull] private readonly ICSharpContextActionDataProvider myProvider;

    public ValidateRegularExpressionAction([NotNull] ICSharpContextActionDataProvider provider)
    {
      myProvider = provider;
    }

    public override string Text { get { return "Validate regular expression"; } }

    public override bool IsAvailable(IUserDataHolder cache)
    {
      var literalOwner = myProvider.GetSelectedElement<IStringLiteralOwner>();
      if (literalOwner == null)
        return false;

      var sourceFile = literalOwner.GetSourceFile();
      if (sourceFile == null)
        return false;

      if (!IsSimpleLiteral(literalOwner))
        return false;

      var range = literalOwner.GetDocumentRange();
      if (!range.IsValid())
        return false;

      // Availability finally depends on a CLR regex PSI file existing at the literal's range; any
      // other file kind or none hides the action.
      return sourceFile.GetPsiFile<ClrRegexLanguage>(range) is IClrRegularExpressionFile;
    }

    private static bool IsSimpleLiteral([NotNull] IStringLiteralOwner literalOwner)
    {
      // Owners made of several literal pieces are rejected, since exactly one literal part is
      // required.
      if (literalOwner.StringLiterals.Count != 1)
        return false;
      if (literalOwner is ICSharpLiteralExpression)
        return true;
      // Interpolated strings pass only when IsTrivial holds; any other owner type fails.
      var interpolated = literalOwner as IInterpolatedStringExpression;
      return interpolated != null && interpolated.IsTrivial();
    }

    protected override Action<ITextControl> ExecutePsiTransaction(ISolution solution, IProgressIndicator progress)
    {
      // NotNull asserts instead of returning quietly, relying on IsAvailable having found the same
      // element.
      var literalOwner = myProvider.GetSelectedElement<IStringLiteralOwner>().NotNull("literalOwner != null");
      var regularExpressionEditorPsi = solution.GetComponent<RegularExpressionEditorPsi>();
      regularExpressionEditorPsi.Show(literalOwner);
      // Returning null leaves no follow-up action to run on the text control after the
      // transaction.
      return null;
    }
  }
}
