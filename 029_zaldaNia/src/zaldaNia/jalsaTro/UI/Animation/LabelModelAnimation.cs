/*
 * Animates a label from its current model parameter to a new one. Initialize records the current
 * parameter and, unless it already is the target, gives the label a free oriented-rectangle
 * parameter built from its present layout. Update then blends that rectangle's size, up vector and
 * center between the old and new parameters' geometries, and time 1 or Finish applies the target.
 */
using System;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Animation
{
  public sealed class LabelModelAnimation : IAnimation
  {
    private readonly TimeSpan preferedDuration;
    private readonly IGraph graph;

    private readonly ILabel label;
    private readonly ILabelModelParameter parameter;

    private OrientedRectangle2 inital;
    /// <summary>
    /// Parameter held when Initialize ran; if it equals the target, Update and Finish do nothing.
    /// </summary>
    private ILabelModelParameter current;

    /// <summary>
    /// Instantiates the LabelModelAnimation
    /// </summary>
    /// <param name="graph">the graph containing the label</param>
    /// <param name="label">the label</param>
    /// <param name="parameter">the new label model parameter</param>
    /// <param name="preferredDuration">animation duration</param>
    public LabelModelAnimation([NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] ILabelModelParameter parameter, TimeSpan preferredDuration)
    {
      this.preferedDuration = preferredDuration;
      this.graph = graph;
      this.label = label;
      this.parameter = parameter;
    }

    public void Initialize()
    {
      current = label.LabelModelParameter;
      if(current == parameter) return;

      // let the label follow the animated rectangle
      inital = new OrientedRectangle2(0, 0, 10, 10);
      inital.Set(label.Layout);
      this.graph.SetLabelModelParameter(label, FreeLabelModel.Instance.CreateOrientedRectangleParameter(inital));
    }

    public void Update(Double time)
    {
      if(parameter != current)
      {
        if(time >= 1.0)
        {
          graph.SetLabelModelParameter(label, this.parameter);
          return;
        }
        // Both geometries are recomputed on each call from the stored parameters for the label as
        // it is now.
        var i = current.Model.GetGeometry(current, label);
        var j = this.parameter.Model.GetGeometry(this.parameter, label);
        var k = 1.0 - time;
        inital.Width = Lerp(time, k, i.Width, j.Width);
        inital.Height = Lerp(time, k, i.Height, j.Height);
        double start;
        double end;
        if(j.UpX != i.UpX || j.UpY != i.UpY)
        {
          // Both angles get 2π added, and when they lie more than π apart the smaller gets another
          // 2π so the turn is the short way: up vectors at 170° and -170° give 9.25 and 3.32,
          // which become 9.25 and 9.60, a 20° turn instead of 340°.
          start = Math.Atan2(i.UpY, i.UpX) + Math.PI * 2.0;
          end = Math.Atan2(j.UpY, j.UpX) + Math.PI * 2.0;
          if(Math.Abs(start - end) > Math.PI)
          {
            if(start < end)
            {
              start += Math.PI * 2.0;
            }
            else
            {
              end += Math.PI * 2.0;
            }
          }
          var d = end * time + start * k;
          inital.SetUp(Math.Cos(d), Math.Sin(d));
        } 
        else 
        {
          inital.SetUp(j.UpX, j.UpY);
        }
        var point = i.GetCenter();
        var point2 = j.GetCenter();
        inital.SetCenter(new PointD(Lerp(time, k, point.X, point2.X), Lerp(time, k, point.Y, point2.Y)));
      }
    }

    private static double Lerp(double time, double inverse, double from, double to)
    {
      // Equal endpoints return from as is, so an unchanging value picks up no rounding.
      if(from != to)
      {
        return from * inverse + to * time;
      }
      return from;
    }

    public void Finish()
    {
      // Applies the target even if Update never reached time 1.
      if(this.parameter != current)
      {
        graph.SetLabelModelParameter(label, this.parameter);
      }
    }

    public TimeSpan PreferredDuration
    {
      get { return preferedDuration; }
    }
  }
}
