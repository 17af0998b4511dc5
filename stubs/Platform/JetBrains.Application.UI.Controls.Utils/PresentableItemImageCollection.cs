// Stand-in for the platform's images of a presented item, in order.
using System.Collections.Generic;

namespace JetBrains.Application.UI.Controls.Utils
{
  public class PresentableItemImageCollection : List<PresentableItemImage>
  {
    public PresentableItemImageCollection()
    {
    }

    public PresentableItemImageCollection(IEnumerable<PresentableItemImage> images) : base(images)
    {
    }
  }
}
