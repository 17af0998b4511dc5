// Stand-in for the platform's presentation of an item as a block of rich text lines after its images.
using System.Collections.Generic;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.Utils
{
  public class PresentableItemBlock
  {
    public PresentableItemBlock(RichTextBlock richText)
    {
      RichText = richText;
    }

    public RichTextBlock RichText { get; }

    public PresentableItemImageCollection Images { get; } = new PresentableItemImageCollection();
  }
}
