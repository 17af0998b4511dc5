// Stand-in for the product's presenter of an occurrence browser's rows: each value by the handler of its type; an
// occurrence at a range by its text.
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class OccurrenceBrowserPresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public OccurrenceBrowserPresenter(ISolution solution, [NotNull] IOccurrenceBrowserPresenterContext context)
    {
      OccurrenceInformationManager = context.OccurrenceInformationManager;
    }

    protected OccurrenceInformationManager OccurrenceInformationManager { get; }

    /// <summary>Presents the value into the item: an occurrence at a range by its text, any other by its handler.</summary>
    public virtual void UpdateItem(object value, TreeModelNode structureElement, IPresentableItem item, PresentationState state)
    {
      if (!PresentObject(value, item, structureElement, state) && value is RangeOccurrence rangeOccurrence)
        PresentRangeOccurrence(item, rangeOccurrence);
    }

    public virtual void PresentRangeOccurrence(IPresentableItem item, RangeOccurrence rangeOccurrence)
    {
      item.RichText = new RichText(rangeOccurrence.GetText());
      if (!rangeOccurrence.IsValid)
        MarkInvalid(item.RichText);
    }

    /// <summary>Strikes the text out.</summary>
    protected static void MarkInvalid(RichText text) => text.SetStyle(System.Drawing.FontStyle.Strikeout);
  }
}
