/*
 * Turns a port, or a port candidate through its port, into a PortExtension for markup output,
 * copying the location parameter, style, tag and labels. Each is skipped when the context's
 * constraint for that property covers port items. The first three are also skipped when they hold
 * their default (DefaultPortLocation.Parameter, UnspecifiedPortStyle.Instance, null).
 */
using System.ComponentModel;
using System.Windows.Markup;

namespace zaldaNia.Graph
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class PortExtensionExtraConverter : IMarkupExtensionConverter
  {
    public bool CanConvert(IMarkupExtensionConverterContext context, object item)
    {
      return item is IPort || item is PortCandidate;
    }

    public MarkupExtension ConvertMarkupExtension(IMarkupExtensionConverterContext context, object item)
    {
      var ext = new zaldaNia.Markup.Common.PortExtension();
      IPort port = item as IPort;
      PortCandidate portCandidate = item as PortCandidate;
      // Constraints are checked against the port itself, so CheckItem classifies it as Port; with
      // a null portOwner, CheckItem is true only for a None constraint.
      IPort portOwner = port ?? (portCandidate != null ? portCandidate.GetPort() : null);
      bool styleConstrainted = context.GetProperty<GraphItemTypes>(ContextKeys.StyleConstraint).CheckItem(portOwner);
      bool tagConstrained = context.GetProperty<GraphItemTypes>(ContextKeys.TagConstraint).CheckItem(portOwner);
      bool parameterConstrained = context.GetProperty<GraphItemTypes>(ContextKeys.LayoutParameterConstraint).CheckItem(portOwner);
      bool labelsConstrained = context.GetProperty<GraphItemTypes>(ContextKeys.LabelsConstraint).CheckItem(portOwner);
      
      var lp = port != null ? port.LocationParameter : portCandidate.LocationParameter;
      if (!parameterConstrained && lp != DefaultPortLocation.Parameter)
      {
        ext.LocationParameter = lp;
      }
      var sty = port != null ? port.Style : portCandidate.Style;
      if (!styleConstrainted && sty != UnspecifiedPortStyle.Instance)
      {
        ext.Style = sty;
      }
      var tag = port != null ? port.Tag : portCandidate.Tag;
      if (!tagConstrained && tag != null)
      {
        ext.Tag = tag;
      }
      // Labels always come from the port, even for a candidate, and each ILabel is added as it is,
      // in order.
      var labels = port != null ? port.Labels : portCandidate.GetPort().Labels;
      if (!labelsConstrained)
      {
        foreach (ILabel label in labels)
        {
          ext.Labels.Add(label);
        }
      }
      return ext;
    }
  }
}
