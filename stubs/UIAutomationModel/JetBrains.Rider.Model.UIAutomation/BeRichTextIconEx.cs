// Stand-in for the IDE's model of a label's icon (the IDE's UI, not rebuilt): an icon of 054's model, none until set.
using System.Runtime.CompilerServices;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model.UIAutomation
{
  public static class BeRichTextIconEx
  {
    private static readonly ConditionalWeakTable<BeRichText, RdProperty<Icon>> ourIcons = new ConditionalWeakTable<BeRichText, RdProperty<Icon>>();

    extension(BeRichText richText)
    {
      public RdProperty<Icon> Icon => ourIcons.GetValue(richText, _ => new RdProperty<Icon>());
    }
  }
}
