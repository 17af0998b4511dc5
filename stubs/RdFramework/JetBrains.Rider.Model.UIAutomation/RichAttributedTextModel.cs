// Stand-in for the IDE's model of a text in parts styled by highlighting attributes.
using System.Collections.Generic;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class RichAttributedTextModel
  {
    public RichAttributedTextModel(List<RichAttributedStringModel> parts)
    {
      Parts = parts;
    }

    public List<RichAttributedStringModel> Parts { get; }
  }
}
