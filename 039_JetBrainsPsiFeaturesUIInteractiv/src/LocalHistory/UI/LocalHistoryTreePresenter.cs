/*
 * Defines how local history tree nodes look, with one presenter for items and one for date groups,
 * both registered in the constructor. A date group shows Today, Yesterday or the short date, then
 * its child count in light gray. An item shows its display name and then its short time in light
 * gray italics.
 */
using System;
using System.Drawing;
using System.Linq;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public class LocalHistoryTreePresenter : TreeModelBrowserPresenter
  {
    public LocalHistoryTreePresenter()
    {
      Present<ILocalHistoryItem>(PresentLocalHistoryItem);
      Present<LocalHistoryByDateGroup>(PresentByDateGroup);
    }

    private void PresentByDateGroup(LocalHistoryByDateGroup value, IPresentableItem item,
      TreeModelNode structureelement, PresentationState state)
    {
      var childCount = structureelement.GetItemCount();
      var date = value.Date;
      if (date.Equals(DateTime.Now.Date))
        item.RichText = "Today";
      else if (date.Equals((DateTime.Now - TimeSpan.FromDays(1)).Date))
        item.RichText = "Yesterday";
      else
        item.RichText = date.ToShortDateString();

      // Three children give " - 3" followed by the plural of "change", one child gives " - 1
      // change", and a group with no children shows the date alone.
      if (childCount > 0)
      {
        var lineBreakDesciptor = "change";
        if (childCount > 1)
          lineBreakDesciptor = NounUtil.GetPlural(lineBreakDesciptor);

        item.RichText.Append(string.Format(" - {0} {1}", childCount, lineBreakDesciptor),
          TextStyle.FromForeColor(Color.LightGray));
      }

      // Clearing the images leaves date group rows without an icon.
      item.Images.Clear();
    }

    private void PresentLocalHistoryItem(ILocalHistoryItem value,
      IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      // An item that is no longer valid is struck out in both name and time, since the time style
      // combines Italic with the same font style.
      var fontStyle = value.IsValid() ? FontStyle.Regular : FontStyle.Strikeout;
      item.RichText = new RichText(value.DisplayName.Text, new TextStyle(fontStyle));
      var textStyle = new TextStyle(FontStyle.Italic | fontStyle);
      textStyle.ForegroundColor = Color.LightGray;
      item.RichText.Append(string.Format("  ({0})", value.TimeStamp.ToShortTimeString()), textStyle);
      item.Images.Clear();
      item.Images.Add(value.Image);
    }
  }
}
