/*
 * Controls how call-stack entries look in the occurrence browser. Stack frames with a resolved
 * occurrence are drawn as that occurrence. Frames without one fall back to the function name in a
 * secondary text style. The frame whose physical stack range equals the active range in
 * GotoCallStackManager gets the active-frame icon. The UpdateItem override ensures each row has at
 * least one image, and range occurrences are prefixed with their containing member.
 */
using JetBrains.Annotations;
using JetBrains.Application.Navigation.Goto;
using GotoAction = JetBrains.Application.Navigation.Goto.GotoAction;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.UI.RichText;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class CallStackWindowOccurrenceBrowserPresenter : OccurrenceBrowserPresenter
  {
    public CallStackWindowOccurrenceBrowserPresenter(ISolution solution,
      [NotNull] IOccurrenceBrowserPresenterContext occurrenceBrowserPresenterContext)
      : base(solution, occurrenceBrowserPresenterContext)
    {
      Present<StackFrameOccurrence>(PresentExternalFrameOccurrence);
      Present<StackFrame>(PresentStackFrame);
    }

    private void PresentStackFrame(StackFrame value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      var occurrence = value.Occurrence;
      // No source occurrence was resolved for this frame, so only the debugger's function name
      // string can be shown.
      if (occurrence == null)
      {
        PresentDataValue(value.Frame.m_bstrFuncName, item);
        return;
      }
      // Uses the overridden UpdateItem, which leaves at least one image in place, so Images[0] can
      // be replaced below.
      UpdateItem(occurrence, structureelement, item, state);

      var solution = occurrence.GetSolution();
      if (solution == null)
        return;
      
      // The struct comparison is on the min and max address pair; a default range is stored when
      // the debugger has no current frame.
      if (solution.GetComponent<GotoCallStackManager>().ActivePsysicalStackRange.Value.Equals(value.PsysicalRange))
      {
        item.Images[0] = PresentableItemImage.Create(JetBrains.UI.ThemedIcons.VsDebuggerThemedIcons.CallStackActiveFrame.Id);
      }
    }

    private void PresentDataValue(RichText value, IPresentableItem item)
    {
      item.RichText = value.NON_LOCALIZABLE();
      item.RichText.SetStyle(GotoAction.OccurrenceStyles.AdditionalInfoTextStyle);
      item.Images.Add(PsiServicesThemedIcons.Empty.Id);
    }

    protected virtual void PresentExternalFrameOccurrence(StackFrameOccurrence value, IPresentableItem item,
      TreeModelNode structureelement, PresentationState state)
    {
      var content = StackFrameOccurrencePresenter.PresentRichText(value);
      item.RichText = LocalizedRichTextExtension.NON_LOCALIZABLE(content);
      // The method icon is added only when no image is present yet and the occurrence has no
      // document range.
      if (item.Images.Count == 0)
      {
        if (!value.DocumentRange.HasValue)
          item.Images.Add(PsiSymbolsThemedIcons.Method.Id);
      }
    }

    public override void UpdateItem(object value, TreeModelNode structureElement, IPresentableItem item,
      PresentationState state)
    {
      base.UpdateItem(value, structureElement, item, state);
      if (item.Images.Count == 0)
        item.Images.Add(PsiServicesThemedIcons.Empty.Id);
    }

    public override void PresentRangeOccurrence(IPresentableItem item, RangeOccurrence rangeOccurrence)
    {

      var containingDeclaredElement = rangeOccurrence.GetTypeMember().GetValidDeclaredElement();
      RichText richText;
      // Inside a valid type member the text becomes member name, then delimiter, then occurrence
      // text; otherwise it is only the occurrence text.
      if (containingDeclaredElement != null)
      {
        richText = StackFrameOccurrencePresenter.PresentContainingTypeMember(containingDeclaredElement);
        richText.Append(OccurrencePresentationUtil.TextContainerDelimiter);
      }
      else
      {
        richText = new RichText();
      }
      richText.Append(OccurrencePresentationUtil.GetRichText(rangeOccurrence, true, OccurrenceInformationManager));
      item.RichText = LocalizedRichTextExtension.NON_LOCALIZABLE(richText);
      // Invalid occurrences are still shown, with their text marked invalid.
      if (!rangeOccurrence.IsValid)
        MarkInvalid(item.RichText);
    }
  }
}
