// Stand-in for the commercial code editor's definition of a layer of adornments: its key and its ordering among layers.
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments
{
  public class AdornmentLayerDefinition
  {
    public AdornmentLayerDefinition(string key, params Ordering[] orderings)
    {
      Key = key;
      Orderings = orderings;
    }

    public string Key { get; }

    public IReadOnlyList<Ordering> Orderings { get; }
  }
}
