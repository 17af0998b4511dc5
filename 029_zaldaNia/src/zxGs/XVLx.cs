/*
 * Base class for command handlers that work on a graph. It keeps a selection, a graph and a
 * GraphControl, each either set explicitly or looked up from the context object (ex9E) through
 * PxaH.TxaJ, with the stored field used whenever the lookup gives null. The autoResolve flag, read
 * by p and set by c, sends lookups back to the context, and explicitly setting a selection, graph
 * or control turns it off. It also keeps a list of commands and default CanExecute and Executed
 * handlers, and it has static helpers that turn a command parameter, the selection or the
 * control's current item into one node or a sequence of nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Graph;

namespace zxGs
{
    internal abstract class XVLx
    {
        /// <summary>
        /// Each explicit* flag decides whether t, v or w returns its stored field or resolves the
        /// value from context.
        /// </summary>
        private U3Bf selection;
        private bool explicitGraph;
        private ox6I graph;
        private bool explicitSelection;
        private bool bVLbValue = true;
        private bool autoResolve = true;
        private readonly ICollection<ICommand> commands = (ICollection<ICommand>) new List<ICommand>();
        private bool explicitControl;
        private GraphControl graphControl;
        private ex9E context;

        /// <summary>
        /// Chains through the graph constructor into the selection constructor, which sets both
        /// explicit flags to true. Resetting them here makes the new default graph and EVGt
        /// selection serve only as fallbacks.
        /// </summary>
        protected XVLx()
          : this((ox6I) new nxtG())
        {
            this.explicitGraph = this.explicitSelection = false;
        }

        /// <summary>
        /// explicitGraph stays true from the chained constructor, but the generated selection
        /// becomes a fallback only.
        /// </summary>
        protected XVLx([Fxfb] ox6I graph)
          : this((U3Bf) new EVGt(graph), graph)
        {
            this.explicitSelection = false;
        }

        protected XVLx([Fxfb] U3Bf selection, [Fxfb] ox6I graph)
        {
            if (graph == null)
                throw new System.ArgumentNullException("graph");
            if (selection == null)
                throw new System.ArgumentNullException("selection");
            this.explicitGraph = this.explicitSelection = true;
            this.selection = selection;
            this.graph = graph;
            // The starting context has no canvas control, so r() returns null and sSIY does
            // nothing until a real context is assigned.
            this.context = (ex9E) new CVj9((CanvasControl) null, (qx6N) null, hx8r.ix82);
        }

        public bool AVL3([Fxfb] ICommand d)
        {
            return this.commands.Contains(d);
        }

        /// <summary>
        /// Null and duplicate entries are added as given; AVL3 tests membership with Contains.
        /// </summary>
        protected void dVLV([CanBeNull] ICommand d)
        {
            this.commands.Add(d);
        }

    [System.Runtime.CompilerServices.SpecialName]
    public bool o()
    {
      return this.bVLbValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void b(bool value)
    {
      this.bVLbValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool p()
    {
      return this.autoResolve;
    }

    /// <summary>
    /// Passing true clears all three explicit flags, so the next reads of t, v and w resolve from
    /// the context. Passing false only stores the flag.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void c(bool value)
    {
      this.autoResolve = value;
      if (!value)
        return;
      this.explicitGraph = false;
      this.explicitSelection = false;
      this.explicitControl = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ex9E q()
    {
      return this.context;
    }

    /// <summary>
    /// Assigning the same context instance does nothing. A new context with autoResolve on clears
    /// explicit flags that may still be set, as after the three-argument constructor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void a(ex9E value)
    {
      if (this.context == value)
        return;
      this.context = value;
      if (!this.p())
        return;
      this.c(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected CanvasControl r()
    {
      return this.q().Q0Zo;
    }

    /// <summary>
    /// Puts back a detached context without changing autoResolve or the explicit flags.
    /// </summary>
    public void rVLg()
    {
      this.context = (ex9E) new CVj9((CanvasControl) null, (qx6N) null, hx8r.ix82);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public U3Bf t()
    {
      // Example: when not explicit and the context provides no U3Bf, TxaJ gives null and the
      // stored selection is returned instead.
      U3Bf result = !this.explicitSelection ? PxaH.TxaJ<U3Bf>(this.q()) : this.selection;
      if (result == null)
        return this.selection;
      return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(U3Bf value)
    {
      if (this.selection == value)
        return;
      // autoResolve is turned off before marking the selection explicit, and c(false) leaves the
      // other flags as they are.
      this.c(false);
      this.explicitSelection = true;
      this.selection = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected VVGO<GxZi> u()
    {
      // Precondition: the resolved selection must also be a VVGO<GxZi>, because this cast is not
      // checked.
      return (VVGO<GxZi>) this.t();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ox6I v()
    {
      ox6I result = !this.explicitGraph ? PxaH.TxaJ<ox6I>(this.q()) : this.graph;
      if (result == null)
        return this.graph;
      return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(ox6I value)
    {
      if (this.graph == value)
        return;
      this.c(false);
      this.explicitGraph = true;
      this.graph = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphControl w()
    {
      // When not explicit there is no fallback to the stored control: a context whose Q0Zo is not
      // a GraphControl gives null.
      if (!this.explicitControl)
        return this.q().Q0Zo as GraphControl;
      return this.graphControl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(GraphControl value)
    {
      // Unlike the other setters, there is no equality check, and autoResolve is cleared directly
      // instead of through c(false).
      this.graphControl = value;
      this.explicitControl = true;
      this.autoResolve = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<ICommand> x()
    {
      return this.commands;
    }

    /// <summary>
    /// The default disables the command and marks the event handled, so routing stops here unless a
    /// subclass overrides this.
    /// </summary>
    public virtual void b06D(object d, [CanBeNull] CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      ((RoutedEventArgs) e).Handled = true;
    }

    /// <summary>
    /// Marks the event unhandled so it keeps routing to other handlers.
    /// </summary>
    public virtual void N06m(object d, [Fxfb] ExecutedRoutedEventArgs e)
    {
      ((RoutedEventArgs) e).Handled = false;
    }

    [CanBeNull]
    protected virtual GxZi a(object parameter)
    {
      return XVLx.aVLS(parameter, this.u());
    }

    [CanBeNull]
    internal static GxZi aVLS([CanBeNull] object parameter, [CanBeNull] VVGO<GxZi> selection)
    {
      if (parameter != null)
        return parameter as GxZi;
      if (selection.Count == 1)
        return ((IEnumerable<GxZi>) selection).FirstOrDefault<GxZi>();
      return (GxZi) null;
    }

    [CanBeNull]
    protected virtual o3Ps y()
    {
      // Looks up an o3Ps from the resolved graph, not from the context.
      return PxaH.TxaJ<o3Ps>(this.v());
    }

    public virtual void sSIY()
    {
      // Runs the canvas UpdateContentRectCommand aimed at the context's canvas control, but only
      // when the context has one.
      if (this.q().Q0Zo == null)
        return;
      ((RoutedCommand) CanvasControl.UpdateContentRectCommand).Execute((object) null, (IInputElement) this.q().Q0Zo);
    }

    [CanBeNull]
    internal static INode dVL0([CanBeNull] object parameter, [CanBeNull] U3Bf selection, [CanBeNull] GraphControl control, bool useCurrentItem)
    {
      if (parameter == null)
      {
        if (selection != null && selection.SelectedNodes.Count > 0)
          return ((IEnumerable<INode>) selection.SelectedNodes).First<INode>();
        if (control != null && useCurrentItem)
          return control.CurrentItem as INode;
        return (INode) null;
      }
      if (parameter is INode)
        return (INode) parameter;
      return (INode) null;
    }

    [Fxfb]
    internal static IEnumerable<INode> pVLe([CanBeNull] object parameter, [CanBeNull] U3Bf selection, [CanBeNull] GraphControl control, bool useCurrentItem, bool copySelection)
    {
      if (parameter == null)
      {
        if (selection != null && selection.SelectedNodes.Count > 0)
        {
          if (copySelection)
            return (IEnumerable<INode>) new List<INode>((IEnumerable<INode>) selection.SelectedNodes);
          return (IEnumerable<INode>) selection.SelectedNodes;
        }
        if (control != null && useCurrentItem)
        {
          if (control.CurrentItem is INode)
            return (IEnumerable<INode>) new pxhZ<INode>((INode) control.CurrentItem);
        }
        return (IEnumerable<INode>) xxDX<INode>.YxDD;
      }
      if (parameter is INode)
        return (IEnumerable<INode>) new pxhZ<INode>((INode) parameter);
      // A parameter that is neither a node nor enumerable gives the same result as having no
      // nodes.
      if (!(parameter is System.Collections.IEnumerable))
        return (IEnumerable<INode>) xxDX<INode>.YxDD;
      // Keeps only the INode items: a parameter of [node A, "x", node B] gives [A, B].
      List<INode> nodeList = new List<INode>();
      foreach (object obj in ((System.Collections.IEnumerable) parameter))
      {
        if (obj is INode)
          nodeList.Add((INode) obj);
      }
      return (IEnumerable<INode>) nodeList;
    }
    }
}
