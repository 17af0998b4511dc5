/*
 * Controls how the PSI viewer tree shows its nodes. The constructor registers one display handler
 * for syntax tree nodes and another for references. Node text comes from ToString, and whitespace
 * tokens have their control characters escaped so they can be seen. A reference is shown as its
 * resolve result, its quoted names and the full type name. Both kinds of entry are struck out when
 * they are stale: for nodes, this happens when the viewer is not up to date, and for references,
 * when the reference is no longer valid.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.Presentation;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.PsiViewer
{
  internal class PsiViewerPresenter : TreeModelBrowserPresenter
  {
    /// <summary>
    /// Inside a character class, \b means backspace, not a word boundary. A plain space is not in
    /// the set, so spaces stay as they are.
    /// </summary>
    private static readonly Regex ourWhitespaceTokensRegex = new Regex(@"[\0\a\b\f\n\r\t\v]", RegexOptions.Compiled);

    private readonly PsiViewer myViewer;

    public PsiViewerPresenter(PsiViewer viewer)
    {
      myViewer = viewer;

      Present<ITreeNode>(PresentTreeNode);
      Present<IReference>(PresentReference);
    }

    private void PresentTreeNode(ITreeNode value, JetBrains.Application.UI.Controls.Utils.IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      // If value is shown as text, the path will include whitespace characters, which are invisible, making it hard to debug
      var valueText = value.IsWhitespaceToken() ? ourWhitespaceTokensRegex.Replace(value.ToString(), EscapeWhitespaceChar) : value.ToString();
      item.RichText = new RichText(valueText);

      if (!myViewer.IsUpToDate())
      {
        item.RichText.SetStyle(FontStyle.Strikeout);
      }
    }

    private static void PresentReference(IReference value, JetBrains.Application.UI.Controls.Utils.IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      var quote = new RichText("'", DefaultTextStyle);
      var nameSeparator = new RichText(", ", DefaultTextStyle);
      // The length check makes sure a separator goes only between names. For the names Foo and Bar
      // the result is 'Foo', 'Bar'. With no names the result is empty, which leaves two spaces in
      // a row in the final text.
      var allNames = value.GetAllNames().Aggregate(new RichText(), (names, name) => names.Length > 0
        ? names + nameSeparator + quote + new RichText(name, BoldTextStyle) + quote
        : quote + new RichText(name, BoldTextStyle) + quote);

      RichText referenceType;
      var type = value.GetType();
      // Types with no namespace show just their name, which avoids a leading dot.
      if (string.IsNullOrEmpty(type.Namespace))
        referenceType = new RichText(type.Name, OccurrenceStyles.AdditionalInfoTextStyle);
      else
        referenceType = new RichText(type.Namespace + "." + type.Name, OccurrenceStyles.AdditionalInfoTextStyle);

      var resolveErrorType = value.CheckResolveResult();
      var resolveResult = new RichText(resolveErrorType.ToString(), BoldTextStyle);
      // Only these three results get a color. Any other error type keeps the default color of the
      // bold style.
      if (resolveErrorType == ResolveErrorType.OK)
      {
        resolveResult.SetForeColor(Color.Green);
      }
      else if (resolveErrorType == ResolveErrorType.IGNORABLE)
      {
        resolveResult.SetForeColor(Color.Gray);
      }
      else if (resolveErrorType == ResolveErrorType.NOT_RESOLVED)
      {
        resolveResult.SetForeColor(Color.Red);
      }

      var space = new RichText(" ", DefaultTextStyle);
      var colon = new RichText(":", DefaultTextStyle);
      // The final text looks like, for example, OK: 'Foo' Some.Namespace.SomeReference.
      item.RichText = resolveResult + colon + space + allNames + space + referenceType;

      if (!value.IsValid())
      {
        item.RichText.SetStyle(FontStyle.Strikeout);
      }
    }

    [NotNull]
    private static string EscapeWhitespaceChar([NotNull] Match match)
    {
      // The regex matches one character at a time, so each match is one character long.
      Assertion.Assert(match.Value.Length == 1, "match.Value.Length == 1");
      switch (match.Value[0])
      {
        case '\0':
          return "\\0";
        case '\a':
          return "\\a";
        case '\b':
          return "\\b";
        case '\f':
          return "\\f";
        case '\n':
          return "\\n";
        case '\r':
          return "\\r";
        case '\t':
          return "\\t";
        case '\v':
          return "\\v";
        // The regex character set only allows the eight cases above. If an assertion failure here
        // lets the code go on, the character is returned unchanged.
        default:
          Assertion.Fail("Unexpected match value: " + match.Value);
          return match.Value;
      }
    }
  }
}
