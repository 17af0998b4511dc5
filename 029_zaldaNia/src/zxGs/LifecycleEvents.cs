/*
 * Declares before and after events around simulator synchronization, feeding flow into the plain,
 * incremental and finite simulators, perform, UI state update and permute, plus a lone
 * after-graph-modified event and a lone before-dispose event. Each On method raises its event with
 * the sender and args passed through unchanged, and does nothing when no handler is attached. The
 * class keeps no state beyond the handler lists and does not enforce any order between the Before
 * and After raisers; whoever calls them decides the sequence.
 */
using System;

namespace zxGs
{
  internal class LifecycleEvents : J3Fe
  {
    public event EventHandler<G3nO> AfterSimulatorSynchronize;

    public event EventHandler<G3nO> BeforeSimulatorSynchronize;

    /// <summary>
    /// Handlers run synchronously on the caller's thread in subscription order; an exception from
    /// one handler stops the remaining ones and propagates to the caller of this method.
    /// </summary>
    public void OnBeforeSimulatorSynchronize(object sender, G3nO args)
    {
      // The null check is what makes raising with no subscribers a no-op instead of throwing.
      if (this.BeforeSimulatorSynchronize == null)
        return;
      this.BeforeSimulatorSynchronize(sender, args);
    }

    public void OnAfterSimulatorSynchronize(object sender, G3nO args)
    {
      if (this.AfterSimulatorSynchronize == null)
        return;
      this.AfterSimulatorSynchronize(sender, args);
    }

    public event EventHandler<G3nO> BeforeFeedFlowIntoSimulator;

    public void OnBeforeFeedFlowIntoSimulator(object sender, G3nO args)
    {
      if (this.BeforeFeedFlowIntoSimulator == null)
        return;
      this.BeforeFeedFlowIntoSimulator(sender, args);
    }

    public event EventHandler<G3nO> AfterFeedFlowIntoSimulator;

    public void OnAfterFeedFlowIntoSimulator(object sender, G3nO args)
    {
      if (this.AfterFeedFlowIntoSimulator == null)
        return;
      this.AfterFeedFlowIntoSimulator(sender, args);
    }

    /// <summary>
    /// The incremental and finite variants are separate events, so a handler on
    /// BeforeFeedFlowIntoSimulator does not receive these raises.
    /// </summary>
    public event EventHandler<G3nO> BeforeFeedFlowIntoIncrementalSimulator;

    public void OnBeforeFeedFlowIntoIncrementalSimulator(object sender, G3nO args)
    {
      if (this.BeforeFeedFlowIntoIncrementalSimulator == null)
        return;
      this.BeforeFeedFlowIntoIncrementalSimulator(sender, args);
    }

    public event EventHandler<G3nO> AfterFeedFlowIntoIncrementalSimulator;

    public void OnAfterFeedFlowIntoIncrementalSimulator(object sender, G3nO args)
    {
      if (this.AfterFeedFlowIntoIncrementalSimulator == null)
        return;
      this.AfterFeedFlowIntoIncrementalSimulator(sender, args);
    }

    public event EventHandler<G3nO> BeforeFeedFlowIntoFiniteSimulator;

    public void OnBeforeFeedFlowIntoFiniteSimulator(object sender, G3nO args)
    {
      if (this.BeforeFeedFlowIntoFiniteSimulator == null)
        return;
      this.BeforeFeedFlowIntoFiniteSimulator(sender, args);
    }

    public event EventHandler<G3nO> AfterFeedFlowIntoFiniteSimulator;

    public void OnAfterFeedFlowIntoFiniteSimulator(object sender, G3nO args)
    {
      if (this.AfterFeedFlowIntoFiniteSimulator == null)
        return;
      this.AfterFeedFlowIntoFiniteSimulator(sender, args);
    }

    public event EventHandler<G3nO> BeforePerform;

    public void OnBeforePerform(object sender, G3nO args)
    {
      if (this.BeforePerform == null)
        return;
      this.BeforePerform(sender, args);
    }

    public event EventHandler<G3nO> AfterPerform;

    public void OnAfterPerform(object sender, G3nO args)
    {
      if (this.AfterPerform == null)
        return;
      this.AfterPerform(sender, args);
    }

    /// <summary>
    /// Graph modification has only an after event here, with no matching before hook.
    /// </summary>
    public event EventHandler<G3nO> AfterGraphModified;

    public void OnAfterGraphModified(object sender, G3nO args)
    {
      if (this.AfterGraphModified == null)
        return;
      this.AfterGraphModified(sender, args);
    }

    public event EventHandler<G3nO> BeforeUIStateUpdate;

    public void OnBeforeUIStateUpdate(object sender, G3nO args)
    {
      if (this.BeforeUIStateUpdate == null)
        return;
      this.BeforeUIStateUpdate(sender, args);
    }

    public event EventHandler<G3nO> AfterUIStateUpdate;

    public void OnAfterUIStateUpdate(object sender, G3nO args)
    {
      if (this.AfterUIStateUpdate == null)
        return;
      this.AfterUIStateUpdate(sender, args);
    }

    public event EventHandler<G3nO> BeforePermute;

    public void OnBeforePermute(object sender, G3nO args)
    {
      if (this.BeforePermute == null)
        return;
      this.BeforePermute(sender, args);
    }

    public event EventHandler<G3nO> AfterPermute;

    public void OnAfterPermute(object sender, G3nO args)
    {
      if (this.AfterPermute == null)
        return;
      this.AfterPermute(sender, args);
    }

    /// <summary>
    /// Disposal has only a before event; handlers run while the owner is still intact, and no
    /// after-dispose notification exists in this class.
    /// </summary>
    public event EventHandler<G3nO> BeforeDispose;

    public void OnBeforeDispose(object sender, G3nO args)
    {
      if (this.BeforeDispose == null)
        return;
      this.BeforeDispose(sender, args);
    }
  }
}
