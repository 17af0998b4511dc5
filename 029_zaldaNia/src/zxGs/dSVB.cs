/*
 * Implements an input mode that reacts to clicks or taps on graph edges and reports the bend found
 * at the clicked point. Install wires the mode into a context and builds its transition table
 * once. After that, modeSupport drives moves between a start, a hover and a pressed state, and the
 * recognizer properties decide which events count as press, release, drag or touch. On a completed
 * click, ClickAction finds the edge under the recorded location, raises the clicking event,
 * resolves a bend through S0Th and I04d, then raises the clicked event. Subscriber lists live in
 * delegate fields that are updated with compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs {
	/// <summary>
	/// Input mode for edges. Hit testing goes through ESVY, ySQh and I04d, and the results are
	/// reported through the clicking, clicked, canceled and bend-clicked handler lists.
	/// </summary>
	public class dSVB : qx6N {
	    /// <summary>
	    /// Shared helper: the Enabled flag, the exclusive flag, the controller returned by gSVq and
	    /// the state machine configured below are all read or written through it.
	    /// </summary>
	    private readonly SVjn modeSupport;
	    private ex9E installedContext;
	    private int priority;
	    /// <summary>
	    /// Starts true, and the constructor passes it to modeSupport so both agree before any
	    /// setter call.
	    /// </summary>
	    private bool exclusive = true;
	    /// <summary>
	    /// Guards ConfigureStateMachine so a second Install does not register every transition
	    /// again.
	    /// </summary>
	    private bool initialized;
	    /// <summary>
	    /// Created on first use and reused for the clicking, clicked and canceled events.
	    /// </summary>
	    private vx7n cachedEventArgs;
	    private System.Windows.Input.Cursor hitCursor = System.Windows.Input.Cursors.Hand;
	    /// <summary>
	    /// Non-null only while a0TY dispatches inside S0Th, so LSVr can answer true only for
	    /// handlers running then.
	    /// </summary>
	    private WxLX clickedExistingBend;
	    private EventHandler<m3Sa> bendClickedHandlers;
	    /// <summary>
	    /// Created in ConfigureStateMachine and compared by IsHoveringOrPressed to decide whether a
	    /// new cursor applies at once.
	    /// </summary>
	    private nVfk hoverState;
	    private nVfk pressedState;
	    /// <summary>
	    /// Starts at (0, 0). RecordLocationAction writes the press point into it, and Location
	    /// reads it back for ClickAction.
	    /// </summary>
	    private readonly PxrR lastLocation;
	    private dVfz pressedRecognizer;
	    private dVfz releasedRecognizer;
	    private dVfz draggedRecognizer;
	    private dVfz touchDownRecognizer;
	    private dVfz touchUpRecognizer;
	    private dVfz touchMovedRecognizer;
	    private ix1k hitTestable;
	    private dVfz modifierRecognizer;
	    /// <summary>
	    /// True only while I04d runs inside S0Th, and false again before the bend event fires.
	    /// </summary>
	    private bool modifierActive;
	    private bool preferExistingBends;
	    private EventHandler<vx7n> clickingHandlers;
	    private EventHandler<vx7n> clickedHandlers;
	    private EventHandler<vx7n> canceledHandlers;
	    /**
	     * Initializes a new instance of the <see cref="T:zxGs.dSVB" /> class.
	     */
	    public dSVB() {
	      SVjn support = new SVjn();
	      support.b(vSV5());
	      modeSupport = support;
	      KSV1 = UVdE.IVdd;
	      tSV2 = UVdE.fVdZ;
	      YSVi = UVdE.zVdf;
	      BSVT = pVd9.dVdJ;
	      USVD = pVd9.iVdq;
	      dSVn = pVd9.pVdI;
	      // Default hit test: d0TF uses it to decide whether the pointer is over any edge.
	      ESVY = new dSVB.EdgeHitTester(this);
	      lastLocation = new PxrR(0.0, 0.0);
	      kSgP = dgi9.VgiJ;
	      ESgV = true;
	    }
	    
	    public int RSkr() {
	      return priority;
	    }
	    
	    /// <summary>
	    /// Only an actual change calls lVaL on the current controller, if there is one; setting the
	    /// same value does nothing.
	    /// </summary>
	    public void XSVo(int value)
	    {
	      if (priority != value) {
	        priority = value;
	        CVaG controller;
	        if ((controller = gSVq) != null)
	          controller.lVaL();
	      }
	    }
	    
	    public bool vSV5() {
	      return exclusive;
	    }
	    
	    /// <summary>
	    /// Only an actual change is pushed into modeSupport.
	    /// </summary>
	    public void ESV4(bool value)
	    {
	      if (exclusive != value) {
	        exclusive = value;
	        modeSupport.b(exclusive);
	      }
	    }
	    
	    /// <summary>
	    /// The S0vV hook runs only when DV83 reports true, and that same result is returned.
	    /// </summary>
	    public virtual bool g0l2() {
	      bool stopped = modeSupport.DV83();
	      if (stopped)
	        S0vV();
	      return stopped;
	    }
	    
	    /**
	     * Cancels editing if it is currently running.
	     */
	    public virtual void NS9s() {
	      modeSupport.QV8V();
	      OnCanceled();
	    }
	    
	    /**
	     * This method can be called to install the input mode in the given context.
	     */
	    public virtual void Install(ex9E context, CVaG controller) {
	      installedContext = context;
	      if (!initialized) {
	        initialized = true;
	        ConfigureStateMachine();
	      }
	      modeSupport.LV8c(context, controller);
	    }
	    
	    /**
	     * Uninstalls the input mode.
	     */
	    public virtual void Uninstall(ex9E context) {
	      modeSupport.qV8M(context);
	      installedContext = null;
	    }
	    
	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [System.ComponentModel.BrowsableAttribute(false)]
	    [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]
	    public virtual bool Enabled {
	      get {
	        return modeSupport.p();
	      }
	      set {
	        modeSupport.a(value);
	      }
	    }
	    
	    /**
	     * Gets the context given in install.
	     */
	    public ex9E g0lH {
	      get {
	        return installedContext;
	      }
	    }
	    
	    [CanBeNull]
	    internal CanvasControl Canvas {
	      get {
	        return installedContext.Q0Zo;
	      }
	    }
	    
	    [Browsable(false)]
	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [CanBeNull]
	    protected CVaG gSVq {
	      get {
	        return modeSupport.z();
	      }
	    }
	    
	    [Fxfb]
	    internal ex9E e() {
	      ex9E childContext = null;
	      childContext = SVoF.nVot(this, new a3rF((source, type) => {
	        if (type == typeof (qx6N))
	          return this;
	        if (type == typeof (ex9E))
	          return childContext;
	        return null;
	      }));
	      return childContext;
	    }
	    
	    private vx7n GetInputModeEventArgs() {
	      return cachedEventArgs ?? (cachedEventArgs = new vx7n(SVoF.YVou(this)));
	    }
	    
	    protected virtual void t07S() {
	    }
	    
	    /// <summary>
	    /// Runs on the disarm transition and clears the controller's cursor. It needs a controller,
	    /// because gSVq is dereferenced directly.
	    /// </summary>
	    protected virtual void L07g() {
	      gSVq.JVaO = null;
	    }
	    
	    protected virtual void S0vV() {
	    }
	    
	    protected virtual void OnCanceled() {
	    }
	    
	    /// <summary>
	    /// Compare-and-swap loop: if another thread replaced the field between the read and the
	    /// exchange, CompareExchange returns the newer list and the combine is retried on it.
	    /// </summary>
	    public void ESgg(EventHandler<m3Sa> handler) {
	      EventHandler<m3Sa> current = bendClickedHandlers;
	      EventHandler<m3Sa> previous;
	      do {
	        previous = current;
	        EventHandler<m3Sa> combined = (EventHandler<m3Sa>) Delegate.Combine((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<m3Sa>>(ref bendClickedHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    /// <summary>
	    /// Same loop as ESgg, but with Delegate.Remove; removing a handler that was never added
	    /// leaves the list as it was.
	    /// </summary>
	    public void TSgS(EventHandler<m3Sa> handler) {
	      EventHandler<m3Sa> current = bendClickedHandlers;
	      EventHandler<m3Sa> previous;
	      do {
	        previous = current;
	        EventHandler<m3Sa> combined = (EventHandler<m3Sa>) Delegate.Remove((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<m3Sa>>(ref bendClickedHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    [CanBeNull]
	    public Cursor RSVU {
	      get {
	        return hitCursor;
	      }
	      set {
	        CVaG controller = gSVq;
	        if (controller != null && IsHoveringOrPressed())
	          controller.JVaO = value;
	        hitCursor = value;
	      }
	    }
	    
	    private bool IsHoveringOrPressed() {
	      nVfk currentState = modeSupport.r().a();
	      return currentState == hoverState || currentState == pressedState;
	    }
	    
	    [Fxfb]
	    public dVfz YSVi {
	      get {
	        return pressedRecognizer;
	      }
	      set {
	        pressedRecognizer = value;
	      }
	    }
	    
	    /// <summary>
	    /// Reads YSVi on every call, so replacing the recognizer after installation still takes
	    /// effect in the already registered transitions. The other Is* adapters below work the same
	    /// way.
	    /// </summary>
	    private bool IsPressed(object source, EventArgs args) {
	      return YSVi.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public dVfz tSV2 {
	      get {
	        return releasedRecognizer;
	      }
	      set {
	        releasedRecognizer = value;
	      }
	    }
	    
	    private bool IsReleased(object source, EventArgs args) {
	      return tSV2.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public dVfz KSV1 {
	      get {
	        return draggedRecognizer;
	      }
	      set {
	        draggedRecognizer = value;
	      }
	    }
	    
	    private bool IsDragged(object source, EventArgs args) {
	      return KSV1.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public dVfz BSVT {
	      get {
	        return touchDownRecognizer;
	      }
	      set {
	        touchDownRecognizer = value;
	      }
	    }
	    
	    private bool IsTouchDown(object source, EventArgs args) {
	      return BSVT.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public dVfz USVD {
	      get {
	        return touchUpRecognizer;
	      }
	      set {
	        touchUpRecognizer = value;
	      }
	    }
	    
	    private bool IsTouchUp(object source, EventArgs args) {
	      return USVD.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public dVfz dSVn {
	      get {
	        return touchMovedRecognizer;
	      }
	      set {
	        touchMovedRecognizer = value;
	      }
	    }
	    
	    private bool IsTouchMoved(object source, EventArgs args) {
	      return dSVn.Invoke(source, args);
	    }
	    
	    [Fxfb]
	    public ix1k ESVY {
	      get {
	        return hitTestable;
	      }
	      set {
	        hitTestable = value;
	      }
	    }
	    
	    public PointD Location {
	      get {
	        return cxou.Ux5E(lastLocation);
	      }
	    }
	    
	    [CanBeNull]
	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public ox6I Graph {
	      get {
	        if (g0lH == null)
	          return null;
	        return Xx6i.hx62(g0lH);
	      }
	    }
	    
	    /// <summary>
	    /// Builds the transitions once. Press and touch-down on an edge lead to pressed, release or
	    /// touch-up there completes a click, and cancel conditions from hover or pressed run
	    /// CancelAction.
	    /// </summary>
	    private void ConfigureStateMachine() {
	      EVfP stateMachine = modeSupport.r();
	      nVfk startState = modeSupport.c();
	      nVfk canceledState = modeSupport.j();
	      // An alias of startState, so leaving hover returns the machine to start.
	      nVfk idleState = startState;
	      nVfk hover = stateMachine.uVf3();
	      hoverState = hover;
	      nVfk pressed = stateMachine.uVf3();
	      pressedState = pressed;
	      // Built once and shared by the start and hover transitions that enter pressed through
	      // PressAction.
	      dVfz touchDownOnEdge = Agmq.Hgm7(new dVfz(IsTouchDown), new dVfz(d0TF));
	      // From start: n() disarms in place; m() together with a hit enters hover, arming and
	      // showing the cursor; m() alone re-arms in place; a hit alone enters hover; touch-down
	      // on an edge goes straight to pressed.
	      stateMachine.WVf0(startState, startState, modeSupport.n(), new RVLW(DisarmAction));
	      stateMachine.WVf0(startState, hover, Agmq.Hgm7(modeSupport.m(), new dVfz(d0TF)), Agmq.UgmO(new RVLW(ArmAction), new RVLW(ShowCursorAction)));
	      stateMachine.WVf0(startState, startState, modeSupport.m(), new RVLW(ArmAction));
	      stateMachine.WVf0(startState, hover, new dVfz(d0TF), new RVLW(ShowCursorAction));
	      stateMachine.WVf0(startState, pressed, touchDownOnEdge, new RVLW(PressAction));
	      stateMachine.WVf0(hover, canceledState, modeSupport.l(), new RVLW(CancelAction));
	      stateMachine.WVf0(hover, canceledState, UVdE.uVdM, new RVLW(CancelAction));
	      // A mouse press from hover only records the location, because the cursor was already
	      // shown on entering hover.
	      stateMachine.WVf0(hover, pressed, new dVfz(IsPressed), new RVLW(RecordLocationAction));
	      stateMachine.WVf0(hover, pressed, touchDownOnEdge, new RVLW(PressAction));
	      // Stays in hover while d0TF keeps reporting a hit, with no action.
	      stateMachine.OVfS(hover, hover, new dVfz(d0TF));
	      stateMachine.WVf0(hover, idleState, RVdn.uVdu, new RVLW(ResetCursorAction));
	      stateMachine.WVf0(pressed, canceledState, modeSupport.l(), new RVLW(CancelAction));
	      stateMachine.WVf0(pressed, canceledState, UVdE.uVdM, new RVLW(CancelAction));
	      stateMachine.WVf0(pressed, startState, new dVfz(IsReleased), new RVLW(ClickAction));
	      stateMachine.WVf0(pressed, startState, new dVfz(IsTouchUp), new RVLW(ClickAction));
	      // Dragging goes back to hover and a moved touch goes back to start, both without an
	      // action, so neither produces a click.
	      stateMachine.OVfS(pressed, hover, new dVfz(IsDragged));
	      stateMachine.OVfS(pressed, startState, new dVfz(IsTouchMoved));
	    }
	    
	    private void ArmAction(xV8z transition) {
	      t07S();
	    }
	    
	    private void DisarmAction(xV8z transition) {
	      L07g();
	    }
	    
	    /// <summary>
	    /// Clears the cursor, then raises the canceled event with the shared args.
	    /// </summary>
	    private void CancelAction(xV8z transition) {
	      gSVq.JVaO = null;
	      H0HN(GetInputModeEventArgs());
	    }
	    
	    /// <summary>
	    /// Touch-down can skip hover, so the cursor is shown here as well as the press point
	    /// recorded.
	    /// </summary>
	    private void PressAction(xV8z transition) {
	      ShowCursorAction(transition);
	      RecordLocationAction(transition);
	    }
	    
	    /// <summary>
	    /// x() gates the whole click; when it is false, only the cursor reset at the end runs. The
	    /// edge is looked up at the point recorded on press, not at the release point. If no edge
	    /// is found, neither the clicking nor the clicked event fires. The cursor is cleared in
	    /// every case.
	    /// </summary>
	    private void ClickAction(xV8z transition) {
	      if (modeSupport.x()) {
	        modeSupport.y();
	        modeSupport.JV8S();
	        PointD location = Location;
	        txO9 edge = ySQh(location);
	        if (edge != null) {
	          vx7n args = GetInputModeEventArgs();
	          l0Hq(args);
	          S0Th(edge, location);
	          j0HO(args);
	        }
	      }
	      gSVq.JVaO = null;
	    }
	    
	    protected virtual void j0HO([Fxfb] vx7n inputModeEventArgs) {
	      // The field is copied to a local first, so a concurrent unsubscribe cannot turn it null
	      // between the check and the call. a0TY, l0Hq and H0HN do the same.
	      EventHandler<vx7n> handlers = clickedHandlers;
	      if (handlers == null)
	        return;
	      handlers(this, inputModeEventArgs);
	    }
	    
	    protected virtual void l0Hq([Fxfb] vx7n inputModeEventArgs) {
	      EventHandler<vx7n> handlers = clickingHandlers;
	      if (handlers == null)
	        return;
	      handlers(this, inputModeEventArgs);
	    }
	    
	    public void uSge(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = clickingHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Combine((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref clickingHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    public void CSgM(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = clickingHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Remove((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref clickingHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    public void xSgb(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = clickedHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Combine((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref clickedHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    public void tSgR(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = clickedHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Remove((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref clickedHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    protected virtual void H0HN([Fxfb] vx7n inputModeEventArgs) {
	      EventHandler<vx7n> handlers = canceledHandlers;
	      if (handlers == null)
	        return;
	      handlers(this, inputModeEventArgs);
	    }
	    
	    public void rSgK(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = canceledHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Combine((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref canceledHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    public void ISgj(EventHandler<vx7n> handler) {
	      EventHandler<vx7n> current = canceledHandlers;
	      EventHandler<vx7n> previous;
	      do {
	        previous = current;
	        EventHandler<vx7n> combined = (EventHandler<vx7n>) Delegate.Remove((Delegate) previous, (Delegate) handler);
	        current = Interlocked.CompareExchange<EventHandler<vx7n>>(ref canceledHandlers, combined, previous);
	      }
	      while (current != previous);
	    }
	    
	    [Fxfb]
	    protected virtual ex9E H0li() {
	      // Supplies the context passed to the PxmY bend lookup in I04d.
	      return SVoF.sVoY(this, null);
	    }
	    
	    [CanBeNull]
	    protected virtual txO9 ySQh(PointD location) {
	      if (g0lH != null) {
	        G3Gs<txO9> hitTester = PxaH.TxaJ<G3Gs<txO9>>(g0lH);
	        if (hitTester != null) {
	          IEnumerator<txO9> hits = hitTester.d0Ox(e(), location).GetEnumerator();
	          if (!hits.MoveNext())
	            return null;
	          return hits.Current;
	        }
	      }
	      if (Canvas != null) {
	        if (Graph != null)
	        {
	          foreach (txO9 edge in Graph.VSok)
	          {
	            if (edge.Style.Renderer.GetHitTestable(edge, edge.Style).IsHit(e(), location))
	              return edge;
	          }
	        }
	      }
	      return null;
	    }
	    
	    /// <summary>
	    /// With ESVY unset, any event counts as over an edge. Otherwise the point from
	    /// modeSupport.g() is tested, and the result is false when there is no canvas.
	    /// </summary>
	    protected virtual bool d0TF([Fxfb] object source, [Fxfb] EventArgs args) {
	      if (ESVY != null)
	        return Canvas != null && ESVY.IsHit(e(), modeSupport.g());
	      return true;
	    }
	    
	    private void ShowCursorAction(xV8z transition) {
	      J0HL();
	    }
	    
	    protected virtual void J0HL() {
	      gSVq.JVaO = RSVU;
	    }
	    
	    private void ResetCursorAction(xV8z transition) {
	      w0Hy();
	    }
	    
	    protected virtual void w0Hy() {
	      gSVq.JVaO = null;
	    }
	    
	    /// <summary>
	    /// Passes lastLocation and the point from modeSupport.g() to Jxoz. Location later reads the
	    /// same object, so ClickAction uses the point recorded here.
	    /// </summary>
	    private void RecordLocationAction(xV8z transition) {
	      cxou.Jxoz(lastLocation, modeSupport.g());
	    }
	    
	    [Fxfb]
	    public dVfz kSgP {
	      get {
	        return modifierRecognizer;
	      }
	      set {
	        modifierRecognizer = value;
	      }
	    }
	    
	    /// <summary>
	    /// The bends are copied before the lookup so the result can be classed as an existing bend:
	    /// the count is unchanged and the copy contains it. Example: an edge with 3 bends where
	    /// I04d returns the second; the count is still 3 and the copy holds it, so the bend counts
	    /// as existing. If the list had grown to 4, clickedExistingBend stays null.
	    /// </summary>
	    protected virtual void S0Th([Fxfb] txO9 edge, PointD location) {
	      // The modifier result from kSgP, given the canvas and modeSupport.f(), is visible
	      // through aSgE only during the I04d call.
	      cSgc(kSgP.Invoke(Canvas, modeSupport.f()));
	      List<WxLX> list = Enumerable.ToList<WxLX>((IEnumerable<WxLX>) edge.Bends);
	      WxLX bend = I04d(edge, location);
	      cSgc(false);
	      if (bend != null) {
	        if (edge.Bends.Count == list.Count && list.Contains(bend))
	          clickedExistingBend = bend;
	        else
	          clickedExistingBend = null;
	        a0TY(new m3Sa(bend, edge, Xx6i.Jx6X(bend)));
	        // Cleared after dispatch so that LSVr returns false outside the handlers.
	        clickedExistingBend = null;
	      }
	    }
	    
	    internal bool LSVr(WxLX bend) {
	      return bend == clickedExistingBend;
	    }
	    
	    public bool aSgE() {
	      return modifierActive;
	    }
	    
	    protected void cSgc(bool value) {
	      modifierActive = value;
	    }
	    
	    [CanBeNull]
	    protected virtual WxLX I04d([Fxfb] txO9 edge, PointD location) {
	      WxLX bend = null;
	      if (ESgV) {
	        TxDp bendHitTester = PxaH.TxaJ<TxDp>(edge);
	        if (bendHitTester != null && Canvas != null)
	          bend = bendHitTester.R04g(e(), location);
	        if (bend != null)
	          return bend;
	      }
	      PxmY bendCreator = PxaH.TxaJ<PxmY>(edge);
	      if (bendCreator == null)
	        return bend;
	      int index = bendCreator.I04d(H0li(), Graph, edge, location);
	      if (index >= 0)
	        bend = edge.Bends[index];
	      return bend;
	    }
	    
	    protected virtual void a0TY([Fxfb] m3Sa args) {
	      EventHandler<m3Sa> handlers = bendClickedHandlers;
	      if (handlers == null)
	        return;
	      handlers(this, args);
	    }
	    
	    [System.ComponentModel.DefaultValueAttribute(true)]
	    public bool ESgV {
	      get {
	        return preferExistingBends;
	      }
	      set {
	        preferExistingBends = value;
	      }
	    }
	    
	    /// <summary>
	    /// Default ESVY: it reports a hit when any edge in the graph is hit at the location. It
	    /// tests with mode.e() rather than the passed context, and it returns false without a
	    /// canvas or graph.
	    /// </summary>
	    private class EdgeHitTester : ix1k {
	      private readonly dSVB mode;
	      
	      public EdgeHitTester(dSVB mode) {
	        this.mode = mode;
	      }
	      
	      public bool IsHit(ex9E context, PointD location) {
	        if (mode.Canvas != null && mode.Graph != null) {
	          ex9E childContext = mode.e();
	          foreach (txO9 edge in mode.Graph.VSok)
	          {
	            if (edge.Style.Renderer.GetHitTestable(edge, edge.Style).IsHit(childContext, location))
	              return true;
	          }
	        }
	        return false;
	      }
	    }
	  }
}
