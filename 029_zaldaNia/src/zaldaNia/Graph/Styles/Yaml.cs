using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Annotations;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Support;

#nullable enable

namespace zaldaNia.Graph.Styles {
  
  /// <summary>
  /// Describes a hit subregion of a table stripe.
  /// </summary>
  public sealed class StripeSubregion
  {
    private readonly IStripe stripe;
    private readonly StripeSubregionType subregionType;
    /// <summary>
    /// Not set by the constructor; it stays null until internal code assigns it.
    /// </summary>
    private INode? node;
    
    public StripeSubregion(StripeSubregionType subregionType, [NotNull]IStripe stripe)
    {
      this.subregionType=subregionType;
      this.stripe=stripe;
    }
    
    /// <summary>
    /// Gets the kind of subregion that has been hit.
    /// </summary>
    public StripeSubregionType SubregionType { get { return subregionType; } }
    
    /// <summary>
    /// Gets the stripe that has been hit.
    /// </summary>
    [NotNull]
    public IStripe Stripe { get { return stripe; } }
    
    /// <summary>
    /// Gets the node that holds the table, if set.
    /// </summary>
    [CanBeNull]
    public INode? Node
    {
      get { return node; }
      internal set { node=value; }
    }
  }
  
  /// <summary>
  /// A utility class that wraps a table together with a <c>TableRenderingOrder</c>.
  /// It lists the rows and columns and hit-tests their subregions in an order that depends on the rendering order.
  /// </summary>
  /// <seealso cref="TableRenderingOrder"/>
  public class TableAndRenderingOrder
  {
    /// <summary>
    /// Gets the table that this has been initialized with.
    /// </summary>
    [NotNull]
    public ITable Table { get { return table; } }
    /// <summary>
    /// Gets the rendering order used to iterate through rows and columns.
    /// </summary>
    public TableRenderingOrder RenderingOrder { get { return renderingOrder; } }
    private readonly ITable table;
    private readonly TableRenderingOrder renderingOrder;
    private readonly IEnumerable<IColumn> columns;
    private readonly IEnumerable<IRow> rows;
    
    public TableAndRenderingOrder([NotNull]ITable table, TableRenderingOrder renderingOrder)
    {
      this.table=table;
      this.renderingOrder=renderingOrder;
      columns=CreateEnumeration<IColumn>();
      rows=CreateEnumeration<IRow>();
    }
    
    /// <summary>
    /// Returns the subregions of the stripes of the table in <c>node</c> that are hit at <c>location</c>.
    /// </summary>
    [NotNull]
    public IEnumerable<StripeSubregion> Query([NotNull]IInputModeContext context,
      PointD location,
      [NotNull]INode node)
    {
      // The location is made relative to the node's top-left corner, because the stripe hit tests
      // work in table coordinates.
      return new Internal(this,location-RectangleExtensions.GetTopLeft(node.Layout),context);
    }
    
    private IEnumerable<T> CreateEnumeration<T>()
      where T : IStripe
    {
      // Stripes are collected at once here, not lazily, so later changes to the table are not seen
      // by this instance.
      List<T> lazied=new List<T>();
      List<IStripe> pending=new List<IStripe>();
      // The IRow check chooses the row tree; any other stripe type walks the column tree.
      pending.AddRange(typeof(IRow).IsAssignableFrom(typeof(T))
        ? StripeExtensions.GetChildStripes(table.RootRow)
        : StripeExtensions.GetChildStripes(table.RootColumn));
      while(pending.Count>0){
        // Depth-first walk using a stack. Parents are added before their children, and the reverse
        // at the end makes children come before their parents, so nested stripes are tested first.
        IStripe next=pending[pending.Count-1];
        pending.RemoveAt(pending.Count-1);
        lazied.Add((T)next);
        IEnumerable<IStripe> childs=StripeExtensions.GetChildStripes(next);
        // Only checks whether there are any children before adding them; an empty child list adds
        // nothing.
        if(childs.GetEnumerator().MoveNext()){
          pending.AddRange(childs);
        }
      }
      lazied.Reverse();
      return lazied;
    }
    
    private sealed class Internal : IEnumerable<StripeSubregion>
    {
      private readonly zaldaNia.Graph.Styles.TableAndRenderingOrder ctx;
      private readonly PointD location;
      private readonly IInputModeContext context;
      
      public Internal(zaldaNia.Graph.Styles.TableAndRenderingOrder ctx,
                      PointD location,
                      IInputModeContext context)
      {
        this.ctx=ctx;
        this.location=location;
        this.context=context;
      }
      
      public IEnumerator<StripeSubregion> GetEnumerator()
      {
        // For RowsFirst the columns are tested first, so the stripes that are drawn later, on top,
        // are hit first.
        ConcatenatedEnumerable<IStripe,IStripe,IStripe> stripes=ctx.renderingOrder==TableRenderingOrder.RowsFirst
          ? new ConcatenatedEnumerable<IStripe,IStripe,IStripe>(ctx.columns,ctx.rows)
          : new ConcatenatedEnumerable<IStripe,IStripe,IStripe>(ctx.rows,ctx.columns);
        foreach(IStripe stripe in stripes){
          IStripeHitTestHelper? helper=LookupExtensions.Lookup<IStripeHitTestHelper>(stripe);
          // Stripes that offer no hit-test helper are skipped and yield nothing.
          if(helper==null){
            continue;
          }
          // One stripe can yield several subregions; they come in the order near border, far
          // border, leading header, trailing header, body.
          if(helper.GetNearBorderHitTestable().IsHit(context,location)){
            yield return new StripeSubregion(StripeSubregionType.NearBorder,stripe);
          }
          if(helper.GetFarBorderHitTestable().IsHit(context,location)){
            yield return new StripeSubregion(StripeSubregionType.FarBorder,stripe);
          }
          if(helper.GetLeadingHeaderHitTestable().IsHit(context,location)){
            yield return new StripeSubregion(StripeSubregionType.LeadingHeader,stripe);
          }
          if(helper.GetTrailingHeaderHitTestable().IsHit(context,location)){
            yield return new StripeSubregion(StripeSubregionType.TrailingHeader,stripe);
          }
          if(helper.GetStripeHitTestable().IsHit(context,location)){
            yield return new StripeSubregion(StripeSubregionType.Stripe,stripe);
          }
        }
      }
      
      IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }
}
