/*
 * Chooses the selection indicator for a node's label. F057 resolves a data template for the
 * indicator type, then wraps it in an oriented-rectangle installer whose callback turns a label's
 * layout into absolute coordinates using the node's layout position. A template set through
 * a(DataTemplate) takes precedence over the resource lookup with kxAG. NoSelection yields no
 * template, so F057 returns fx2C.Ex2q instead.
 */
using System;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zxGs;

/// <summary>
/// Provides a standard configuration for the default selection indicator of labels.
/// </summary>
internal class LxAB : xxA0
{
  public static readonly ResourceKey kxAG = OrientedRectangleIndicatorInstaller.SelectionTemplateKey;

  private readonly sxyv label;

  private DataTemplate template;

  public LxAB(sxyv label)
  {
    this.label = label;
  }

  public mx2Q F057(ex9E context, INode node, JVU2 type)
  {
    DataTemplate dataTemplate = a(context, type);
    if (dataTemplate != null)
    {
      return new OrientedRectangleIndicatorInstaller.bVGS(dataTemplate, new Func<object, qxot>(item =>
      {
        if (item is sxyv itemLabel)
        {
          qxot layout = Xx6i.Lxv3(itemLabel);
          // The label's anchor is relative to the node, so it is shifted by the node's layout
          // origin. For example, anchor (5,10) on a node at (100,200) gives (105,210). Width,
          // height and up vector are kept as they are.
          return new m3lT(layout.AnchorX + node.Layout.X, layout.AnchorY + node.Layout.Y, layout.Width, layout.Height, layout.UpX, layout.UpY);
        }
        return m3lT.t3rg;
      }));
    }

    return fx2C.Ex2q;
  }

  protected virtual DataTemplate a(ex9E context, JVU2 type)
  {
    return type switch
    {
      JVU2.NoSelection => null,
      JVU2.Selected or JVU2.Highlighted or JVU2.Focused => a() ?? FindTemplate(context, kxAG),
      _ => throw new ArgumentOutOfRangeException("type"),
    };
  }

  private static DataTemplate FindTemplate(ex9E context, ResourceKey key)
  {
    if (context.Q0Zo == null)
    {
      return null;
    }
    return (DataTemplate)context.Q0Zo.zxIV(key);
  }

  public DataTemplate a()
  {
    return template;
  }

  public void a(DataTemplate value)
  {
    template = value;
  }
}
