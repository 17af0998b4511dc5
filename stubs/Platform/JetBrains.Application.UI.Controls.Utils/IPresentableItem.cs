// Stand-in for the platform's presentation of an item in a tree or list: its rich text and its images.
using System.Collections.Generic;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.Utils
{
  public interface IPresentableItem
  {
    RichText RichText { get; set; }

    PresentableItemImageCollection Images { get; }
  }
}
