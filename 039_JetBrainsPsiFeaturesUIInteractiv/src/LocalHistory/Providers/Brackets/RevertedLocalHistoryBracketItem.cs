/*
 * A bracket item marked with IRevertedHistoryItem. It is always created invalid and shows the
 * reset-layer themed icon in place of the base image.
 */
using System;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  public class RevertedLocalHistoryBracketItem : LocalHistoryBracketItem, IRevertedHistoryItem
  {
    public RevertedLocalHistoryBracketItem(string itemId, string name, int numFilesAffected, DateTime timeStamp,
      ILocalHistoryProvider originatingProvider, string customDisplayName = null)
      : base(itemId, name, numFilesAffected, timeStamp, originatingProvider, customDisplayName, false)
    {
    }

    public override IconId Image
    {
      get { return Application.UI.Options.Options.ThemedIcons.OptionsThemedIcons.ResetLayer.Id; }
    }
  }
}
