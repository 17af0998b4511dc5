using System;
using System.ComponentModel;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides data for termination events.
  /// </summary>
  public sealed class ExceptionCancelEventArgs : CancelEventArgs
  {
    private Exception bh;

    /// <summary>
    /// base(true) starts the event with Cancel set to true, so a handler has to clear it to let the
    /// operation continue.
    /// </summary>
    public ExceptionCancelEventArgs([NotNull] Exception exception)
      : base(true)
    {
      Exception = exception;
    }

    [NotNull]
    public Exception Exception
    {
      get { return bh; }
      private set { bh = value; }
    }
  }

  /// <summary>
  /// Provides extensions to layout and hierarchic layout constraints.
  /// </summary>
  public static class GraphLayoutExtensions
  {
    /// <summary>
    /// Morphs from the existing layout to the new layout produced
    /// by the given layouter and applies it to the graph.
    /// </summary>
    /// <param name="graph">The graph to lay out.</param>
    /// <param name="layouter">The layouter to use.</param>
    public static void MorphLayout(this IGraph graph, ILayoutStage layouter)
    {
      // Despite the name, this overload applies the layout directly with no animation; it does the
      // same as ApplyLayoutTo.
      GraphLayoutAlgorithm.ApplyLayout(graph, layouter);
    }

    /// <summary>
    /// Morphs from the existing layout to the new layout produced
    /// by the given layouter and applies it to the graph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Performs a smooth animation from the current (old) graph layout to
    /// the new layout produced by given layouter.
    /// </para>
    /// </remarks>
    /// <param name="graph">The graph to lay out.</param>
    /// <param name="layouter">The layouter to use.</param>
    /// <param name="morphDuration">The duration of the animation.</param>
    /// <param name="control">The control that displays the graph.</param>
    public static void MorphLayout(this IGraph graph, ILayoutStage layouter, TimeSpan morphDuration, zaldaNia.jalsaTro.UI.GraphControl control)
    {
      // The arguments other than the duration are fixed here: no completion callback, 20-unit
      // insets on every side, and the three true flags. The call returns once the runner starts,
      // which may be before the animation ends.
      new LayoutRunner(control, graph, layouter, morphDuration, null, true, true, new InsetsD(20), true).Start();
    }

    /// <summary>
    /// Morphs from the existing layout to the new layout produced
    /// by the given layouter and applies it to the graph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Performs a smooth animation from the current (old) graph layout to
    /// the new layout produced by given layouter.
    /// </para>
    /// </remarks>
    /// <param name="graph">The graph to lay out.</param>
    /// <param name="layouter">The layouter to use.</param>
    /// <param name="morphDuration">The duration of the animation.</param>
    /// <param name="control">The control that displays the graph.</param>
    /// <param name="doneHandler">The callback to be invoked when the animation completes.</param>
    public static void MorphLayout(this IGraph graph, ILayoutStage layouter, TimeSpan morphDuration, zaldaNia.jalsaTro.UI.GraphControl control, [CanBeNull] EventHandler doneHandler)
    {
      // Same fixed settings as the overload without a handler; doneHandler may be null.
      new LayoutRunner(control, graph, layouter, morphDuration, doneHandler, true, true, new InsetsD(20), true).Start();
    }

    /// <summary>
    /// Morphs the graph of the <paramref name="control"/> from its existing layout
    /// to the new layout produced by the given layouter.
    /// </summary>
    public static void MorphLayoutControl([NotNull] this GraphControl control, [NotNull] ILayoutStage layouter, TimeSpan morphDuration, [CanBeNull] EventHandler doneHandler)
    {
      // The attributes do not enforce anything, so the control is checked explicitly before
      // control.Graph is read.
      if (control == null) throw new ArgumentNullException("control");
      if (layouter == null) throw new ArgumentNullException("layouter");
      // Lays out the control's own graph. The null checks come first because control.Graph is read
      // in this call.
      new LayoutRunner(control, control.Graph, layouter, morphDuration, doneHandler, true, true, new InsetsD(20), true).Start();
    }

    /// <summary>
    /// Creates a layer constraint factory and
    /// registers it with the <paramref name="graph"/>.
    /// </summary>
    [NotNull]
    public static ConstraintLayerer.IConstraintFactory CreateLayerConstraintFactory([NotNull] this IGraph graph)
    {
      var cf = ConstraintLayerer.CreateConstraintFactory(null);
      // The memento is stored under a fixed key, so a second factory created for the same graph is
      // stored under that same key; disposing either wrapper removes the key for both.
      graph.Tags.SetConstantMapper<object, object>( ConstraintLayerer.LayerConstraintsMementoDpKey,
                                              cf.Memento);
      // The wrapper is returned instead of the raw factory so that disposing it also removes the
      // registration made above.
      return new
        ConstraintFactoryWrapper(cf, graph);
    }

    /// <summary>
    /// Creates a constraint factory and registers it with the <paramref name="graph"/>.
    /// </summary>
    [NotNull]
    public static IPlacementConstraintFactory CreateIncrementalLayerConstraints([NotNull] this IGraph graph)
    {
      // A new IncrementalHierarchicLayouter exists only to create the factory; the key it is stored under
      // does not depend on that instance.
      var cf = new IncrementalHierarchicLayouter().GetLayeringData(null);
      graph.Tags.SetConstantMapper<object, object>( LayerConstraintKeys.LayerConstraintsMementoDpKey,
                                              cf.Memento);
      return new
        IncrementalConstraintFactoryWrapper(cf, graph);
    }

    /// <summary>
    /// Creates a constraint factory for <see cref="IncrementalHierarchicLayouter"/> and
    /// registers it with the <paramref name="graph"/>.
    /// </summary>
    [NotNull]
    public static IPlacementConstraintFactory CreateIncrementalLayerConstraints([NotNull] this IncrementalHierarchicLayouter ihl, [NotNull] IGraph graph)
    {
      // Same as the graph-only overload, except that the caller's layouter creates the factory.
      var cf = ihl.GetLayeringData(null);
      graph.Tags.SetConstantMapper<object, object>( LayerConstraintKeys.LayerConstraintsMementoDpKey,
                                              cf.Memento);
      return new
        IncrementalConstraintFactoryWrapper(cf, graph);
    }

    /// <summary>
    /// Disposes the factory and disassociates it from the graph.
    /// </summary>
    public static void Dispose([NotNull] this ConstraintLayerer.IConstraintFactory factory, [NotNull] IGraph graph)
    {
            var mm = graph.Tags;
      // The map entry is removed before the factory is disposed, so the registered key never
      // refers to a disposed factory's memento.
      mm.RemoveMapper(ConstraintLayerer.LayerConstraintsMementoDpKey);
      factory.Dispose();
    }
    /// <summary>
    /// Disposes the factory and disassociates it from the graph.
    /// </summary>
    public static void Dispose([NotNull] this IPlacementConstraintFactory factory, [NotNull] IGraph graph)
    {
      // Uses the same key as both CreateIncrementalLayerConstraints overloads; a factory from
      // either overload can be unregistered here.
      var mm = graph.Tags;
      mm.RemoveMapper(LayerConstraintKeys.LayerConstraintsMementoDpKey);
      factory.Dispose();
    }

    /// <summary>
    /// Creates a constraint factory and registers it with the <paramref name="graph"/>.
    /// </summary>
    [NotNull]
    public static IPlacementOrderConstraintFactory CreateSequenceConstraintFactory([NotNull] this IGraph graph)
    {
      // A new IncrementalHierarchicLayouter exists only to create the factory; the registration key is the
      // static SequenceConstraintsMementoDpKey.
      var cf = new IncrementalHierarchicLayouter().CreateSequenceConstraintFactory(null);
      graph.Tags.SetConstantMapper<object, object>( IncrementalHierarchicLayouter.SequenceConstraintsMementoDpKey,
                                              cf.Memento);
      return new
        SequenceConstraintFactoryWrapper(cf, graph);
    }

    /// <summary>
    /// Creates a constraint factory and registers it with the <paramref name="graph"/>.
    /// </summary>
    [NotNull]
    public static IPlacementOrderConstraintFactory CreateSequenceConstraintFactory([NotNull] this IncrementalHierarchicLayouter ihl, [NotNull] IGraph graph)
    {
      var cf = ihl.CreateSequenceConstraintFactory(null);
      graph.Tags.SetConstantMapper<object, object>( IncrementalHierarchicLayouter.SequenceConstraintsMementoDpKey,
                                              cf.Memento);
      return new SequenceConstraintFactoryWrapper(cf, graph);
    }

    /// <summary>
    /// Disposes the factory and disassociates it from the graph.
    /// </summary>
    public static void Dispose([NotNull] this IPlacementOrderConstraintFactory factory, [NotNull] IGraph graph)
    {
      // Uses the same key as both CreateSequenceConstraintFactory overloads; a factory from either
      // overload can be unregistered here.
      var mm = graph.Tags;
      mm.RemoveMapper(IncrementalHierarchicLayouter.SequenceConstraintsMementoDpKey);
      factory.Dispose();
    }

    /// <summary>
    /// Applies the layout produced by the given layouter to the <paramref name="graph"/>.
    /// </summary>
    public static void ApplyLayoutTo(this ILayoutStage layouter, IGraph graph)
    {
      // Applies the layout directly, with no animation and no fitting to a control.
      GraphLayoutAlgorithm.ApplyLayout(graph, layouter);
    }

    /// <summary>
    /// Delegates every call to the wrapped factory and changes only Dispose, so that disposal also
    /// unregisters the memento from the graph.
    /// </summary>
    private sealed class ConstraintFactoryWrapper : ConstraintLayerer.IConstraintFactory
    {
      private readonly ConstraintLayerer.IConstraintFactory bi;
      private readonly IGraph b;

      public ConstraintFactoryWrapper(ConstraintLayerer.IConstraintFactory factory, IGraph graph)
      {
        bi = factory;
        b = graph;
      }

      /// <summary>
      /// Returns the wrapped factory's memento, which is the same object that was registered with
      /// the graph when the wrapper was created.
      /// </summary>
      public object Memento
      {
        get { return bi.Memento; }
      }

      #region IDisposable members

      public void Dispose()
      {
        // Disposes the wrapped factory through the extension method so that the memento key is
        // removed from the graph before the factory itself is disposed; calling bi.Dispose()
        // directly would leave the key registered.
        GraphLayoutExtensions.Dispose(bi, b);
      }

      #endregion

      #region IConstraintFactory members

      public void AddPlaceNodeBelowConstraint(object referenceId, object belowId)
      {
        bi.AddPlaceNodeBelowConstraint(referenceId, belowId);
      }

      public void AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance)
      {
        bi.AddPlaceNodeBelowConstraint(referenceId, belowId, minDistance);
      }

      public void AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight)
      {
        bi.AddPlaceNodeBelowConstraint(referenceId, belowId, minDistance, weight);
      }

      public void AddPlaceNodeAboveConstraint(object referenceId, object aboveId)
      {
        bi.AddPlaceNodeAboveConstraint(referenceId, aboveId);
      }

      public void AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance)
      {
        bi.AddPlaceNodeAboveConstraint(referenceId, aboveId, minDistance);
      }

      public void AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight)
      {
        bi.AddPlaceNodeAboveConstraint(referenceId, aboveId, minDistance, weight);
      }

      public void AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId)
      {
        bi.AddPlaceNodeInSameLayerConstraint(referenceId, sameLayerId);
      }

      public void AddPlaceNodeAtTopConstraint(object nodeId)
      {
        bi.AddPlaceNodeAtTopConstraint(nodeId);
      }

      public void AddPlaceNodeAtBottomConstraint(object nodeId)
      {
        bi.AddPlaceNodeAtBottomConstraint(nodeId);
      }

      public void RemoveConstraints(object nodeId)
      {
        bi.RemoveConstraints(nodeId);
      }

      #endregion
    }

    /// <summary>
    /// Like ConstraintFactoryWrapper, but for incremental constraints; each add call passes back
    /// the IPlacementConstraint that the wrapped factory returns.
    /// </summary>
    private sealed class IncrementalConstraintFactoryWrapper : IPlacementConstraintFactory
    {
      private readonly IPlacementConstraintFactory a;
      private readonly IGraph b;

      public IncrementalConstraintFactoryWrapper(IPlacementConstraintFactory factory, IGraph graph)
      {
        a = factory;
        b = graph;
      }

      public object Memento
      {
        get { return a.Memento; }
      }

      #region IDisposable members

      public void Dispose()
      {
        // Goes through the extension method rather than a.Dispose() so that the incremental
        // memento key is removed from the graph first and then the factory is disposed.
        GraphLayoutExtensions.Dispose(a, b);
      }

      #endregion

      #region IConstraintFactory members

      public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId)
      {
        return a.AddPlaceNodeBelowConstraint(referenceId, belowId);
      }

      public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance)
      {
        return a.AddPlaceNodeBelowConstraint(referenceId, belowId, minDistance);
      }

      public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight)
      {
        return a.AddPlaceNodeBelowConstraint(referenceId, belowId, minDistance, weight);
      }

      public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId)
      {
        return a.AddPlaceNodeAboveConstraint(referenceId, aboveId);
      }

      public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance)
      {
        return a.AddPlaceNodeAboveConstraint(referenceId, aboveId, minDistance);
      }

      public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight)
      {
        return a.AddPlaceNodeAboveConstraint(referenceId, aboveId, minDistance, weight);
      }

      public IPlacementConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId)
      {
        return a.AddPlaceNodeInSameLayerConstraint(referenceId, sameLayerId);
      }

      public IPlacementConstraint AddPlaceNodeAtTopConstraint(object nodeId)
      {
        return a.AddPlaceNodeAtTopConstraint(nodeId);
      }

      public IPlacementConstraint AddPlaceNodeAtBottomConstraint(object nodeId)
      {
        return a.AddPlaceNodeAtBottomConstraint(nodeId);
      }

      public void RemoveConstraints(object nodeId)
      {
        a.RemoveConstraints(nodeId);
      }

      #endregion
    }

    /// <summary>
    /// Delegates the in-layer order calls to the wrapped factory; Dispose also unregisters the
    /// sequence memento from the graph.
    /// </summary>
    private sealed class SequenceConstraintFactoryWrapper : IPlacementOrderConstraintFactory
    {
      private readonly IPlacementOrderConstraintFactory a;
      private readonly IGraph bj;

      public SequenceConstraintFactoryWrapper(IPlacementOrderConstraintFactory factory, IGraph graph)
      {
        a = factory;
        bj = graph;
      }

      public object Memento
      {
        get { return a.Memento; }
      }

      #region IDisposable members

      public void Dispose()
      {
        // Goes through the extension method rather than a.Dispose() so that the sequence memento
        // key is removed from the graph first and then the factory is disposed.
        GraphLayoutExtensions.Dispose(a, bj);
      }

      #endregion

      #region IPlacementOrderConstraintFactory members

      public void AddPlaceBeforeConstraint(object referenceId, object beforeId)
      {
        a.AddPlaceBeforeConstraint(referenceId, beforeId);
      }

      public void AddPlaceAfterConstraint(object referenceId, object afterId)
      {
        a.AddPlaceAfterConstraint(referenceId, afterId);
      }

      public void AddPlaceAtStartConstraint(object nodeId)
      {
        a.AddPlaceAtStartConstraint(nodeId);
      }

      public void AddPlaceAtEndConstraint(object nodeId)
      {
        a.AddPlaceAtEndConstraint(nodeId);
      }

      #endregion
    }
  }
}
