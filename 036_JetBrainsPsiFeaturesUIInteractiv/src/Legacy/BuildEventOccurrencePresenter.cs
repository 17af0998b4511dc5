/*
 * Turns a build event occurrence into its icon and one line of colored rich text, both chosen by
 * event kind, and throws for any kind outside the five it handles. The text is a colored header
 * made of the sender, the category word and the code, followed by the message and an optional
 * position. The whole line is rendered in italic dark red when the occurrence is invalid.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;
using JetBrains.UI.RichText;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.Application.UI.Icons.CommonThemedIcons;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  public static class BuildEventOccurrencePresenter
  {
    [NotNull]
    public static PresentableItemImage GetIcon([NotNull] BuildEventOccurrence occurrence)
    {
      var evt = occurrence.BuildEvent;
      switch (evt.Kind)
      {
        case SolBuildEventKind.Output:
          return PresentableItemImage.Create(
            SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowOutput.Id,
            JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Output_ToolTip);
        case SolBuildEventKind.Status:
          return PresentableItemImage.Create(
            SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowService.Id,
            JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Status_ToolTip);
        case SolBuildEventKind.Warning:
          return PresentableItemImage.Create(
            CommonThemedIcons.Warning.Id,
            JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Warning_ToolTip);
        case SolBuildEventKind.Error:
          return PresentableItemImage.Create(
            CommonThemedIcons.Error.Id,
            JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Error_ToolTip);
        case SolBuildEventKind.Console:
          return PresentableItemImage.Create(
            SolBuilderDuoThemedIcons.SolBuilderDuoEventsViewFilterShowConsole.Id,
            JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Console_ToolTip);
        default:
          throw new InvalidOperationException(string.Format(
            "Unexpected evt kind {0}.", evt.Kind));
      }
    }


    [NotNull]
    public static RichText GetRichText([NotNull] BuildEventOccurrence occurrence)
    {
      var rt = new RichText();

      JetRgbaColor foreColor;
      string categoryAttr;
      switch (occurrence.BuildEvent.Kind)
      {
        case SolBuildEventKind.Output:
          categoryAttr = JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Message_Text;
          foreColor = JetRgbaColors.Navy;
          break;
        case SolBuildEventKind.Status:
          categoryAttr = JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Status_Text;
          foreColor = JetSystemColors.GrayText;
          break;
        case SolBuildEventKind.Warning:
          categoryAttr = JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Warning_Text;
          foreColor = JetRgbaColors.Olive;
          break;
        case SolBuildEventKind.Error:
          categoryAttr = JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Error_Text;
          foreColor = JetRgbaColors.Red;
          break;
        case SolBuildEventKind.Console:
          categoryAttr = JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings.Console_Text;
          // Console lines use navy blended with the gray text color at alpha 128, a color between
          // the two.
          foreColor = ColorManagement.GetAlphaBlendedColor(JetRgbaColors.Navy, JetSystemColors.GrayText, 128);
          break;
        default:
          throw new InvalidOperationException(string.Format(
            "Unexpected evt kind {0}.", occurrence.BuildEvent.Kind));
      }

      var code = "";
      var evt = occurrence.BuildEvent as SolBuildEventWithLocation;
      if (evt?.Code != null)
        code = evt.Code;

      // Only non-empty parts are joined with single spaces; with an empty sender and no code, the
      // header is just the category text.
      var header = CollectionUtil.AggregateString(
        new[]
          {
            occurrence.BuildEvent.SenderName,
            categoryAttr,
            code
          }
          .Where(s => !StringUtil.IsEmpty(s)), " ");
      // The colon is added only when at least one part survived, so an event with no header shows
      // the message alone.
      if (!StringUtil.IsEmpty(header)) header += ":";

      if (!StringUtil.IsEmpty(header))
        rt.Append(header, TextStyle.FromForeColor(foreColor)).Append(" ");

      rt.Append(occurrence.BuildEvent.Message, TextStyle.Default);

      string position = null;
      // When coordinates were captured they are 0-based, and the event's own line and column are
      // used otherwise. Both are shown with Plus1, so the event's own values are made 0-based first.
      if (evt?.LineNumber > 0)
      {
        var coords = occurrence.DocumentCoords;
        var line = coords != null
          ? coords.Value.Line
          : (Int32<DocLine>)(evt.LineNumber - 1);
        var column = coords != null
          ? coords.Value.Column
          : (Int32<DocColumn>)(evt.ColumnNumber - 1);

        position = evt.ColumnNumber > 0
          ? string.Format("({0}, {1})",
            line.Plus1(),
            column.Plus1())
          : string.Format("({0})", line.Plus1());
      }

      if (!StringUtil.IsEmpty(position))
        rt.Append(" ").Append(position, TextStyle.FromForeColor(JetSystemColors.HotTrack));

      // Invalid occurrences restyle the entire text built so far, including the header and the
      // position.
      if (!occurrence.IsValid)
        rt.SetStyle(TextStyle.EffectStyle.Italic, JetRgbaColors.DarkRed);

      // The result is flagged as non-localizable text.
      return rt.NON_LOCALIZABLE();
    }
  }
}
