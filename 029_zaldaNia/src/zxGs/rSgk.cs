/*
 * Lets the user resize table stripes by dragging their leading or trailing borders, with mouse or
 * touch input. The first Install builds a state machine with start, hover, pressed, dragging,
 * touch-pressed and touch-dragging states, and the recognizers choose its transitions. Hovering
 * over a border sets a cursor. A press records the hit stripe and its table node. Starting a drag
 * creates a StripeResizeHandler, which moves FSxU handles over StripeReshapeBounds and may also
 * move a neighbor stripe or the stripe's content, inside one compound edit. Finishing or canceling
 * raises paired before/after events and clears the shared drag fields (hitStripe, tableNode,
 * dragHandler, dragContext, the two locations).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
	/// <summary>
	/// Keeps its enabled flag, install bookkeeping and state machine in the SVjn held by
	/// modeHelper, and keeps its own drag state in the fields at the end of the class.
	/// </summary>
	public class rSgk : qx6N
	{
		public int RSkr()
		{
			return this.priority;
		}

		/// <summary>
		/// Does nothing when the value is unchanged. Otherwise it stores the new priority and calls
		/// lVaL on the CVaG from lSSf, but only when one is present.
		/// </summary>
		public void FSSR(int a)
		{
			if (this.priority != a) {
				this.priority = a;
				if (this.lSSf != null) {
					this.lSSf.lVaL();
				}
			}
		}

		public bool FSSG()
		{
			return this.exclusive;
		}

		/// <summary>
		/// Only a real change reaches modeHelper.b. The constructor makes the same call once with
		/// the initial value, which is true.
		/// </summary>
		public void pSSK(bool a)
		{
			if (this.exclusive != a) {
				this.exclusive = a;
				this.modeHelper.b(this.exclusive);
			}
		}

		/// <summary>
		/// The context is stored before CreateStateMachine runs. Uninstall never resets
		/// stateMachineCreated, so a later Install reuses the machine built the first time.
		/// </summary>
		public virtual void Install(ex9E a, CVaG f)
		{
			this.inputModeContext = a;
			if (!this.stateMachineCreated) {
				this.stateMachineCreated = true;
				this.CreateStateMachine();
			}
			this.modeHelper.LV8c(a, f);
		}

		/// <summary>
		/// The S0vV hook runs only when the helper's DV83 returns true. The result is passed back
		/// unchanged.
		/// </summary>
		public virtual bool g0l2()
		{
			bool result = this.modeHelper.DV83();
			if (result) {
				this.S0vV();
			}
			return result;
		}

		public virtual void NS9s()
		{
			this.modeHelper.QV8V();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[Browsable(false)]
		public virtual bool Enabled
		{
			get
			{
				return this.modeHelper.p();
			}
			set
			{
				this.modeHelper.a(value);
			}
		}

		/// <summary>
		/// Null before the first Install and again after Uninstall.
		/// </summary>
		public ex9E g0lH
		{
			get
			{
				return this.inputModeContext;
			}
		}

		/// <summary>
		/// Valid only while installed, because it reads Q0Zo from inputModeContext without a null
		/// check.
		/// </summary>
		[CanBeNull]
		internal zaldaNia.Controls.CanvasControl Canvas
		{
			get
			{
				return this.inputModeContext.Q0Zo;
			}
		}

		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected CVaG lSSf
		{
			get
			{
				return this.modeHelper.z();
			}
		}

		/// <summary>
		/// Unlike Canvas, this checks both the context and its canvas, so it does nothing when
		/// either is missing.
		/// </summary>
		private void InvalidateCanvas()
		{
			if (this.inputModeContext != null && this.inputModeContext.Q0Zo != null) {
				this.inputModeContext.Q0Zo.rxNS();
			}
		}

		/// <summary>
		/// Extension point that OnArmed calls. It is empty here.
		/// </summary>
		protected virtual void t07S()
		{
		}

		/// <summary>
		/// Runs on disarm. It removes any resize indicator, calls JV8S only when yV8g reports true,
		/// and then clears the cursor on the CVaG from lSSf.
		/// </summary>
		protected virtual void L07g()
		{
			this.RemoveResizeIndicator();
			if (this.modeHelper.yV8g()) {
				this.modeHelper.JV8S();
			}
			this.lSSf.JVaO = null;
		}

		protected virtual void S0vV()
		{
		}

		protected virtual void OnCanceled()
		{
		}

		/// <summary>
		/// The field initializer for exclusive has already run, so helper.b receives true. The
		/// constructor then sets the default recognizers for release, cancel (two values joined
		/// with Agmq.BgmU), drag, press, neighbor resizing, content handling and the three touch
		/// phases.
		/// </summary>
		public rSgk()
		{
			SVjn helper = new SVjn();
			helper.b(this.FSSG());
			this.modeHelper = helper;
			this.BSSC = UVdE.IVdd;
			this.YSS4 = Agmq.BgmU(dgi9.Ugiv, UVdE.uVdM);
			this.OSSr = UVdE.fVdZ;
			this.fSSy = UVdE.zVdf;
			this.GSS7 = dgi9.VgiJ;
			this.sSSI = dgi9.Vgik;
			this.PressedRecognizerTouch = pVd9.dVdJ;
			this.DraggedRecognizerTouch = pVd9.iVdq;
			this.ReleasedRecognizerTouch = pVd9.pVdI;
		}

		/// <summary>
		/// The transitions are bound to the private Recognize* wrappers, not to the delegates
		/// themselves. The wrappers read these properties each time they are called, so a
		/// recognizer replaced after the state machine exists still takes effect.
		/// </summary>
		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public dVfz PressedRecognizerTouch
		{
			get
			{
				return this.pressedRecognizerTouch;
			}
			set
			{
				this.pressedRecognizerTouch = value;
			}
		}

		private bool RecognizePressedTouch(object a, EventArgs f)
		{
			return this.PressedRecognizerTouch(a, f);
		}

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public dVfz DraggedRecognizerTouch
		{
			get
			{
				return this.draggedRecognizerTouch;
			}
			set
			{
				this.draggedRecognizerTouch = value;
			}
		}

		private bool RecognizeDraggedTouch(object a, EventArgs f)
		{
			return this.DraggedRecognizerTouch(a, f);
		}

		[Fxfb]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public dVfz ReleasedRecognizerTouch
		{
			get
			{
				return this.releasedRecognizerTouch;
			}
			set
			{
				this.releasedRecognizerTouch = value;
			}
		}

		private bool RecognizeReleasedTouch(object a, EventArgs f)
		{
			return this.ReleasedRecognizerTouch(a, f);
		}

		/// <summary>
		/// Recognizer for the mouse press, which moves hover to pressed. It is read through
		/// RecognizePressed.
		/// </summary>
		[Fxfb]
		public dVfz fSSy
		{
			get
			{
				return this.pressedRecognizer;
			}
			set
			{
				this.pressedRecognizer = value;
			}
		}

		private bool RecognizePressed(object a, EventArgs f)
		{
			return this.fSSy(a, f);
		}

		/// <summary>
		/// Recognizer for mouse drag steps. It starts a drag from pressed and repeats OnDragged
		/// while dragging.
		/// </summary>
		[Fxfb]
		public dVfz OSSr
		{
			get
			{
				return this.draggedRecognizer;
			}
			set
			{
				this.draggedRecognizer = value;
			}
		}

		private bool RecognizeDragged(object a, EventArgs f)
		{
			return this.OSSr(a, f);
		}

		/// <summary>
		/// Cancel recognizer. From pressed, touchPressed, dragging and touchDragging it leads back
		/// to start through OnDragCanceled.
		/// </summary>
		[Fxfb]
		public dVfz YSS4
		{
			get
			{
				return this.cancelRecognizer;
			}
			set
			{
				this.cancelRecognizer = value;
			}
		}

		private bool RecognizeCanceled(object a, EventArgs f)
		{
			return this.YSS4(a, f);
		}

		/// <summary>
		/// Release recognizer. It ends pressed (without a drag) and dragging (with a drag).
		/// </summary>
		[Fxfb]
		public dVfz BSSC
		{
			get
			{
				return this.releasedRecognizer;
			}
			set
			{
				this.releasedRecognizer = value;
			}
		}

		private bool RecognizeReleased(object a, EventArgs f)
		{
			return this.BSSC(a, f);
		}

		/// <summary>
		/// Read once per drag in CreateDragHandler, with the canvas and modeHelper.f(). A true
		/// result becomes the handler's resizeNeighbor flag.
		/// </summary>
		[Fxfb]
		public dVfz GSS7
		{
			get
			{
				return this.resizeNeighborRecognizer;
			}
			set
			{
				this.resizeNeighborRecognizer = value;
			}
		}

		/// <summary>
		/// Read once per drag in CreateDragHandler. The handler receives the negated result as
		/// moveContent, so true here keeps content nodes from moving.
		/// </summary>
		[Fxfb]
		public dVfz sSSI
		{
			get
			{
				return this.ignoreContentRecognizer;
			}
			set
			{
				this.ignoreContentRecognizer = value;
			}
		}

		/// <summary>
		/// Wires every transition. Only d0TF and the modeHelper members are bound directly; the
		/// other conditions go through the wrappers. From start, the two transitions that use
		/// modeHelper.m() differ only in whether d0TF is combined in through Agmq.Hgm7.
		/// </summary>
		private void CreateStateMachine()
		{
			EVfP stateMachine = this.modeHelper.r();
			nVfk start = this.modeHelper.c();
			// Kept so that IsInHoverState and IsInDragState can compare it with the machine's
			// current state.
			nVfk hover = stateMachine.uVf3();
			this.hoverState = hover;
			start.a(new lVLw(this.ClearCursor));
			nVfk dragging = stateMachine.uVf3();
			nVfk pressed = stateMachine.uVf3();
			nVfk touchPressed = stateMachine.uVf3();
			nVfk touchDragging = stateMachine.uVf3();
			// A touch press counts for the start-state transition only when it is combined with
			// d0TF, that is, only over a stripe border.
			dVfz touchPressedOverBorder = Agmq.Hgm7(new dVfz(this.RecognizePressedTouch), new dVfz(this.d0TF));
			stateMachine.WVf0(start, start, this.modeHelper.n(), new RVLW(this.OnDisarmed));
			stateMachine.WVf0(start, hover, Agmq.Hgm7(this.modeHelper.m(), new dVfz(this.d0TF)), Agmq.UgmO(new RVLW(this.OnArmed), new RVLW(this.OnHover)));
			stateMachine.WVf0(start, start, this.modeHelper.m(), new RVLW(this.OnArmed));
			// A touch press from start skips the hover state. OnTouchPressed therefore runs
			// OnHover and then OnPressed, so the cursor and hitStripe are both set.
			stateMachine.WVf0(start, touchPressed, touchPressedOverBorder, new RVLW(this.OnTouchPressed));
			stateMachine.WVf0(start, hover, new dVfz(this.d0TF), new RVLW(this.OnHover));
			stateMachine.WVf0(hover, pressed, new dVfz(this.RecognizePressed), new RVLW(this.OnPressed));
			stateMachine.WVf0(hover, touchPressed, new dVfz(this.RecognizePressedTouch), new RVLW(this.OnPressed));
			stateMachine.WVf0(hover, hover, new dVfz(this.d0TF), new RVLW(this.OnHover));
			stateMachine.OVfS(hover, hover, new dVfz(this.modeHelper.KVjz));
			stateMachine.OVfS(hover, start, RVdn.uVdu);
			// Leaving pressed without a drag (cancel, modeHelper.l(), or a release back to hover)
			// runs OnDragCanceled. Because dragHandler is still null at that point, only the
			// canceling and canceled events and the state reset happen.
			stateMachine.WVf0(pressed, start, new dVfz(this.RecognizeCanceled), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(pressed, start, this.modeHelper.l(), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(pressed, dragging, new dVfz(this.RecognizeDragged), new RVLW(this.BeginDrag));
			stateMachine.WVf0(pressed, hover, new dVfz(this.RecognizeReleased), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(touchPressed, start, new dVfz(this.RecognizeReleasedTouch), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(touchPressed, start, new dVfz(this.RecognizeCanceled), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(touchPressed, touchDragging, new dVfz(this.RecognizeDraggedTouch), new RVLW(this.BeginDrag));
			stateMachine.WVf0(touchPressed, start, this.modeHelper.l(), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(dragging, start, new dVfz(this.RecognizeCanceled), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(dragging, start, this.modeHelper.l(), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(dragging, dragging, new dVfz(this.RecognizeDragged), new RVLW(this.OnDragged));
			// A release while d0TF still holds returns to hover. Any other release goes to the
			// machine's e() state. Both paths run OnDragFinished.
			stateMachine.WVf0(dragging, hover, Agmq.Hgm7(new dVfz(this.RecognizeReleased), new dVfz(this.d0TF)), new RVLW(this.OnDragFinished));
			stateMachine.WVf0(dragging, stateMachine.e(), new dVfz(this.RecognizeReleased), new RVLW(this.OnDragFinished));
			stateMachine.WVf0(touchDragging, start, new dVfz(this.RecognizeCanceled), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(touchDragging, start, this.modeHelper.l(), new RVLW(this.OnDragCanceled));
			stateMachine.WVf0(touchDragging, touchDragging, new dVfz(this.RecognizeDraggedTouch), new RVLW(this.OnDragged));
			// A touch release always returns to hover, without checking for a border.
			stateMachine.WVf0(touchDragging, hover, new dVfz(this.RecognizeReleasedTouch), new RVLW(this.OnDragFinished));
		}

		private void OnArmed(xV8z a)
		{
			this.t07S();
		}

		private void OnDisarmed(xV8z a)
		{
			this.L07g();
		}

		/// <summary>
		/// The final MoveDrag applies the last position before dragFinishing is raised. dragHandler
		/// is cleared before DragFinished is called, so MoveDrag does nothing if it is reached
		/// again from that call. Example: with originalLocation (100,50), dragStartLocation (10,10)
		/// and locationInModel (25,10), newLocation is (115,50).
		/// </summary>
		private void OnDragFinished(xV8z a)
		{
			this.MoveDrag();
			vx7n vx7n = this.GetEventArgs();
			this.z0HU(vx7n);
			this.modeHelper.JV8S();
			Gx5F gx5F = this.dragHandler;
			if (gx5F != null) {
				this.dragHandler = null;
				PointD locationInModel = this.modeHelper.g();
				PointD newLocation = this.originalLocation + (locationInModel - this.dragStartLocation);
				gx5F.DragFinished(this.dragContext, this.originalLocation, newLocation);
			}
			this.IsDragging = false;
			this.RemoveResizeIndicator();
			this.k0H7(vx7n);
			this.hitStripe = null;
			this.tableNode = null;
			// When the context provides a GraphEditorInputMode, A07x is called on it. Otherwise
			// the canvas, if present, gets UpdateContentRect with default insets.
			zaldaNia.Controls.Input.GraphEditorInputMode graphEditorInputMode = PxaH.TxaJ<zaldaNia.Controls.Input.GraphEditorInputMode>(this.inputModeContext);
			if (graphEditorInputMode != null) {
				graphEditorInputMode.A07x();
			} else if (this.Canvas != null) {
				this.Canvas.UpdateContentRect(default(InsetsD), null);
			}
		}

		/// <summary>
		/// dragCanceling is raised before the handler rolls back and dragCanceled after it. The
		/// canvas is invalidated only when a handler actually existed. OnCanceled is the last step.
		/// </summary>
		private void OnDragCanceled(xV8z a)
		{
			vx7n e = this.GetEventArgs();
			this.U0HI(e);
			this.modeHelper.JV8S();
			Gx5F gx5F = this.dragHandler;
			this.dragHandler = null;
			if (gx5F != null) {
				gx5F.CancelDrag(this.dragContext, this.originalLocation);
				this.InvalidateCanvas();
			}
			this.IsDragging = false;
			this.RemoveResizeIndicator();
			this.H0HN(e);
			this.hitStripe = null;
			this.tableNode = null;
			this.OnCanceled();
		}

		/// <summary>
		/// Used directly as a transition condition. It is true when a leading or trailing border
		/// lies at the helper's current point.
		/// </summary>
		protected virtual bool d0TF([Fxfb] object source, [Fxfb] EventArgs args)
		{
			return this.FindStripeBorder(this.modeHelper.g()) != null;
		}

		/// <summary>
		/// Finds the table node at the point, looks up the node's JgWK through PxaH.TxaJ, and
		/// returns the first hit whose AgWV is TrailingBorder or LeadingBorder. Returns null when
		/// there is no node, no JgWK, or no border hit.
		/// </summary>
		private vgW3 FindStripeBorder(PointD a)
		{
			INode node = this.FindTableNode(a);
			if (node != null) {
				JgWK hitTester = PxaH.TxaJ<JgWK>(node);
				if (hitTester != null) {
					return new List<vgW3>(hitTester.TgWj(this.g0lH, a, node)).FirstOrDefault((vgW3 x) => x.AgWV() == yVzz.TrailingBorder || x.AgWV() == yVzz.LeadingBorder);
				}
			}
			return null;
		}

		/// <summary>
		/// Resets canResize to true on every hover. The cursor changes only when a border is found:
		/// iSSH for kxHu stripes, iSSm otherwise. If no border is found, the previous cursor stays.
		/// </summary>
		private void OnHover(xV8z a)
		{
			this.canResize = true;
			vgW3 cnt = this.FindStripeBorder(this.modeHelper.g());
			if (cnt != null) {
				this.lSSf.JVaO = (this.IsColumn(cnt) ? this.iSSH : this.iSSm);
			}
		}

		private void ClearCursor(nVfk a, nVfk f)
		{
			this.lSSf.JVaO = null;
		}

		/// <summary>
		/// dragStartLocation is recorded even when nothing is hit. A null hitStripe later makes
		/// BeginDrag do nothing.
		/// </summary>
		private void OnPressed(xV8z a)
		{
			PointD locationInModel = this.modeHelper.g();
			this.dragStartLocation = locationInModel;
			this.hitStripe = this.FindStripeBorder(locationInModel);
			if (this.hitStripe == null) {
				return;
			}
			WxkL table = this.hitStripe.zgW0.O0o2;
			if (table == null) {
				return;
			}
			CVaG cursorHost = this.lSSf;
			if (cursorHost != null) {
				cursorHost.JVaO = (this.IsColumn(this.hitStripe) ? this.vSSk : this.VSSF);
			}
			// tableNode becomes the first node in ox6I.bS6c whose WxkL lookup compares equal (==)
			// to the hit stripe's O0o2. It stays null when there is no context or ox6I, or when no
			// node matches.
			this.tableNode = null;
			if (this.g0lH != null) {
				ox6I ox6I = Xx6i.hx62(this.g0lH);
				if (ox6I != null) {
					this.tableNode = ox6I.bS6c.FirstOrDefault((INode x) => PxaH.TxaJ<WxkL>(x) == table);
				}
			}
		}

		/// <summary>
		/// kxHu stripes use the column cursors and West/East handles. Every other stripe counts as
		/// a row.
		/// </summary>
		private bool IsColumn(vgW3 a)
		{
			return a.zgW0 is kxHu;
		}

		/// <summary>
		/// Requires both hitStripe and tableNode. eventArgs is cleared so that the next arguments
		/// wrap the new dragContext. dragStarting is raised before the handler exists, and
		/// dragStarted after IsDragging is set. The closing MoveDrag applies the offset made so
		/// far.
		/// </summary>
		private void BeginDrag(xV8z a)
		{
			if (this.hitStripe != null && this.tableNode != null) {
				this.modeHelper.y();
				MxHz stripe = this.hitStripe.zgW0;
				this.eventArgs = null;
				this.dragContext = this.CreateDragContext();
				vx7n e = this.GetEventArgs();
				this.i0HQ(e);
				this.ShowResizeIndicator(stripe, this.dragContext);
				this.dragHandler = this.CreateDragHandler(stripe, this.tableNode);
				this.dragHandler.InitializeDrag(this.dragContext);
				// Captured after InitializeDrag. For a stripe that is not resizable, the handler
				// has no handles, so this comes from an empty PxrR.
				this.originalLocation = cxou.Ux5E(this.dragHandler.Location);
				this.IsDragging = true;
				this.h0HC(e);
				this.MoveDrag();
			}
		}

		private INode FindTableNode(PointD a)
		{
			return eSeI.zSMb(this.Canvas, this.g0lH, a);
		}

		/// <summary>
		/// The border side comes from hitStripe.AgWV(). Both recognizers are evaluated once here
		/// and are not re-checked during the drag.
		/// </summary>
		private Gx5F CreateDragHandler(MxHz a, INode f)
		{
			return new rSgk.StripeResizeHandler(a, f, this.hitStripe.AgWV(), this.GSS7(this.Canvas, this.modeHelper.f()), !this.sSSI(this.Canvas, this.modeHelper.f()));
		}

		/// <summary>
		/// dragging is raised before the move and dragged after it, so subscribers see both the old
		/// and the new layout.
		/// </summary>
		private void OnDragged(xV8z a)
		{
			vx7n e = this.GetEventArgs();
			this.l0Hq(e);
			this.MoveDrag();
			this.j0HO(e);
		}

		/// <summary>
		/// Creates the arguments lazily and caches them. They wrap dragContext, or a fresh
		/// SVoF.sVoY context when no drag context exists yet. Only BeginDrag clears the cache.
		/// </summary>
		private vx7n GetEventArgs()
		{
			vx7n result;
			if ((result = this.eventArgs) == null) {
				result = (this.eventArgs = new vx7n(this.dragContext ?? SVoF.sVoY(this, null)));
			}
			return result;
		}

		public bool IsDragging
		{
			get
			{
				return this.isDragging;
			}
			private set
			{
				this.isDragging = value;
			}
		}

		/// <summary>
		/// Adds a handler to dragFinishing without locking. The loop repeats Delegate.Combine until
		/// CompareExchange finds the field unchanged since it was read, so a concurrent subscriber
		/// is never lost.
		/// </summary>
		public void bSSu(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragFinishing;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragFinishing, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragFinishing, using the same compare-and-retry loop.
		/// </summary>
		public void bSSz(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragFinishing;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragFinishing, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragFinished, raised after the handler commits.
		/// </summary>
		public void oS0P(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragFinished;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragFinished, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragFinished.
		/// </summary>
		public void sS0E(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragFinished;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragFinished, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragStarting, raised before the drag handler is created.
		/// </summary>
		public void cS0w(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragStarting;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragStarting, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragStarting.
		/// </summary>
		public void sS0x(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragStarting;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragStarting, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragStarted, raised once IsDragging is true.
		/// </summary>
		public void OS0V(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragStarted;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragStarted, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragStarted.
		/// </summary>
		public void tS0g(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragStarted;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragStarted, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragging, raised before each move.
		/// </summary>
		public void IS00(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragging;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragging, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragging.
		/// </summary>
		public void lS0e(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragging;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragging, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragged, raised after each move.
		/// </summary>
		public void US0B(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragged;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragged, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragged.
		/// </summary>
		public void SS0b(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragged;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragged, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragCanceled, raised after the rollback.
		/// </summary>
		public void dS0G(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragCanceled;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragCanceled, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragCanceled.
		/// </summary>
		public void RS0K(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragCanceled;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragCanceled, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Adds a handler to dragCanceling, raised before the rollback.
		/// </summary>
		public void mS08(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragCanceling;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Combine(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragCanceling, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Removes a handler from dragCanceling.
		/// </summary>
		public void SS0a(EventHandler<vx7n> a)
		{
			EventHandler<vx7n> eventHandler = this.dragCanceling;
			EventHandler<vx7n> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<vx7n> value = (EventHandler<vx7n>)Delegate.Remove(eventHandler2, a);
				eventHandler = Interlocked.CompareExchange<EventHandler<vx7n>>(ref this.dragCanceling, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		/// <summary>
		/// Raising methods: an override that does not call the base method silences its event for
		/// every subscriber.
		/// </summary>
		protected virtual void i0HQ([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragStarting != null) {
				this.dragStarting(this, inputModeEventArgs);
			}
		}

		protected virtual void h0HC([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragStarted != null) {
				this.dragStarted(this, inputModeEventArgs);
			}
		}

		protected virtual void l0Hq([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragging != null) {
				this.dragging(this, inputModeEventArgs);
			}
		}

		protected virtual void j0HO([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragged != null) {
				this.dragged(this, inputModeEventArgs);
			}
		}

		protected virtual void k0H7([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragFinished != null) {
				this.dragFinished(this, inputModeEventArgs);
			}
		}

		protected virtual void z0HU([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragFinishing != null) {
				this.dragFinishing(this, inputModeEventArgs);
			}
		}

		protected virtual void H0HN([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragCanceled != null) {
				this.dragCanceled(this, inputModeEventArgs);
			}
		}

		protected virtual void U0HI([Fxfb] vx7n inputModeEventArgs)
		{
			if (this.dragCanceling != null) {
				this.dragCanceling(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// The offset is measured from dragStartLocation and applied to originalLocation, never
		/// added up step by step, so repeated calls with the same point give the same result. Does
		/// nothing without a handler.
		/// </summary>
		private void MoveDrag()
		{
			PointD locationInModel = this.modeHelper.g();
			Gx5F gx5F = this.dragHandler;
			if (gx5F != null) {
				PointD newLocation = this.originalLocation + (locationInModel - this.dragStartLocation);
				gx5F.HandleMove(this.dragContext, this.originalLocation, newLocation);
				this.InvalidateCanvas();
			}
		}

		private ex9E CreateDragContext()
		{
			return SVoF.sVoY(this, null);
		}

		/// <summary>
		/// The helper is told first, and the context is cleared afterwards. The state machine is
		/// kept.
		/// </summary>
		public virtual void Uninstall(ex9E a)
		{
			this.modeHelper.qV8M(a);
			this.inputModeContext = null;
		}

		/// <summary>
		/// Nothing is shown when the drag context has no canvas. Otherwise the indicator is added
		/// as a child of the canvas's InputModeGroup with bVeq.tVeU, and the returned object is
		/// kept for RemoveResizeIndicator.
		/// </summary>
		private void ShowResizeIndicator(MxHz a, ex9E f)
		{
			zaldaNia.Controls.CanvasControl q0Zo = f.Q0Zo;
			if (q0Zo != null) {
				mx2Q mxPaintable = this.CreateResizeIndicator(a, f);
				uVeZ inputModeGroup = q0Zo.InputModeGroup;
				this.resizeIndicator = inputModeGroup.AddChild(mxPaintable, bVeq.tVeU);
				this.resizeIndicator.Visible = true;
			}
		}

		/// <summary>
		/// Uses the xxA0 found on the stripe when there is one. Otherwise it falls back to
		/// fx2C.Ex2q.
		/// </summary>
		private mx2Q CreateResizeIndicator(MxHz a, ex9E f)
		{
			xxA0 xxA = PxaH.TxaJ<xxA0>(a);
			if (xxA != null) {
				return xxA.F057(f, this.tableNode, JVU2.Resize);
			}
			return fx2C.Ex2q;
		}

		/// <summary>
		/// Can be called repeatedly. Later calls find the field already null and do nothing.
		/// </summary>
		private void RemoveResizeIndicator()
		{
			if (this.resizeIndicator != null) {
				this.resizeIndicator.Remove();
				this.resizeIndicator = null;
			}
		}

		/// <summary>
		/// Each cursor setter stores the value and also applies it at once when the mode is in the
		/// matching situation. For this one, that means hovering over a kxHu border.
		/// </summary>
		[CanBeNull]
		public Cursor iSSH
		{
			get
			{
				return this.hoverColumnCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && this.IsHovering(typeof(kxHu))) {
					cVaG.JVaO = value;
				}
				this.hoverColumnCursor = value;
			}
		}

		/// <summary>
		/// Applied at once only during a drag on a kxHu stripe while canResize is true.
		/// </summary>
		[CanBeNull]
		public Cursor vSSk
		{
			get
			{
				return this.resizeColumnCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && this.canResize && this.IsResizing(typeof(kxHu))) {
					cVaG.JVaO = value;
				}
				this.resizeColumnCursor = value;
			}
		}

		/// <summary>
		/// The counterpart of vSSk: applied at once only during a drag on a kxHu stripe while
		/// canResize is false.
		/// </summary>
		[CanBeNull]
		public Cursor tSSp
		{
			get
			{
				return this.blockedColumnCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && !this.canResize && this.IsResizing(typeof(kxHu))) {
					cVaG.JVaO = value;
				}
				this.blockedColumnCursor = value;
			}
		}

		/// <summary>
		/// Applied at once only while hovering over a uxTH border.
		/// </summary>
		[CanBeNull]
		public Cursor iSSm
		{
			get
			{
				return this.hoverRowCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && this.IsHovering(typeof(uxTH))) {
					cVaG.JVaO = value;
				}
				this.hoverRowCursor = value;
			}
		}

		/// <summary>
		/// Applied at once only during a drag on a uxTH stripe while canResize is true.
		/// </summary>
		[CanBeNull]
		public Cursor VSSF
		{
			get
			{
				return this.resizeRowCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && this.canResize && this.IsResizing(typeof(uxTH))) {
					cVaG.JVaO = value;
				}
				this.resizeRowCursor = value;
			}
		}

		/// <summary>
		/// Applied at once only during a drag on a uxTH stripe while canResize is false.
		/// </summary>
		[CanBeNull]
		public Cursor kSSt
		{
			get
			{
				return this.blockedRowCursor;
			}
			set
			{
				CVaG cVaG = this.lSSf;
				if (cVaG != null && !this.canResize && this.IsResizing(typeof(uxTH))) {
					cVaG.JVaO = value;
				}
				this.blockedRowCursor = value;
			}
		}

		/// <summary>
		/// Recomputes the border under the point instead of using hitStripe, because no press has
		/// to have happened yet.
		/// </summary>
		private bool IsHovering(Type a)
		{
			return this.IsInHoverState() && rSgk.IsStripeOfType(this.FindStripeBorder(this.modeHelper.g()), a);
		}

		private bool IsInHoverState()
		{
			return this.modeHelper.r().a() == this.hoverState;
		}

		private bool IsResizing(Type a)
		{
			return this.IsInDragState() && rSgk.IsStripeOfType(this.hitStripe, a);
		}

		/// <summary>
		/// Every current state other than the machine's e() state and hoverState counts as dragging
		/// here.
		/// </summary>
		private bool IsInDragState()
		{
			EVfP eVfP = this.modeHelper.r();
			nVfk nVfk = eVfP.a();
			return nVfk != eVfP.e() && !(nVfk == this.hoverState);
		}

		/// <summary>
		/// Returns false for a null hit. IsInstanceOfType also accepts subclasses of the given
		/// type.
		/// </summary>
		private static bool IsStripeOfType(vgW3 a, Type f)
		{
			return a != null && f.IsInstanceOfType(a.zgW0);
		}

		/// <summary>
		/// Called from StripeResizeHandler.UpdateCanResize on every move. The cursor is touched
		/// only when the value flips.
		/// </summary>
		private void SetCanResize(bool a)
		{
			if (this.canResize != a) {
				this.canResize = a;
				this.UpdateResizeCursor(a);
			}
		}

		/// <summary>
		/// Picks the blocked or resize cursor for the hit stripe's kind. Does nothing when there is
		/// no CVaG or no hit stripe.
		/// </summary>
		private void UpdateResizeCursor(bool a)
		{
			CVaG cVaG = this.lSSf;
			vgW3 vgW = this.hitStripe;
			if (cVaG != null) {
				if (vgW != null) {
					CVaG cVaG2 = cVaG;
					if (this.IsColumn(vgW)) {
						cVaG2.JVaO = ((!a) ? this.tSSp : this.vSSk);
					} else {
						cVaG2.JVaO = ((!a) ? this.kSSt : this.VSSF);
					}
				}
			}
		}

		/// <summary>
		/// The order matters: OnHover resets canResize and sets the hover cursor, and OnPressed
		/// then replaces it with the resize cursor.
		/// </summary>
		private void OnTouchPressed(xV8z a)
		{
			this.OnHover(a);
			this.OnPressed(a);
		}

		[Fxfb]
		private readonly SVjn modeHelper;

		private ex9E inputModeContext;

		/// <summary>
		/// Set once by Install and never cleared.
		/// </summary>
		private bool stateMachineCreated;

		private int priority;

		/// <summary>
		/// Border hit recorded at press time. Cleared when a drag finishes or is canceled.
		/// </summary>
		private vgW3 hitStripe;

		private Gx5F dragHandler;

		/// <summary>
		/// Handler location at drag start. It is the base to which the offset from
		/// dragStartLocation is added.
		/// </summary>
		private PointD originalLocation;

		private PointD dragStartLocation;

		private ex9E dragContext;

		private DV0m resizeIndicator;

		private dVfz pressedRecognizerTouch;

		private dVfz draggedRecognizerTouch;

		private dVfz releasedRecognizerTouch;

		private dVfz pressedRecognizer;

		private dVfz draggedRecognizer;

		private dVfz cancelRecognizer;

		private dVfz releasedRecognizer;

		private dVfz resizeNeighborRecognizer;

		private dVfz ignoreContentRecognizer;

		private bool isDragging;

		private EventHandler<vx7n> dragFinishing;

		private EventHandler<vx7n> dragFinished;

		private EventHandler<vx7n> dragStarting;

		private EventHandler<vx7n> dragStarted;

		private EventHandler<vx7n> dragging;

		private EventHandler<vx7n> dragged;

		private EventHandler<vx7n> dragCanceled;

		private EventHandler<vx7n> dragCanceling;

		/// <summary>
		/// Node whose WxkL is the hit stripe's table. BeginDrag needs it to be non-null.
		/// </summary>
		private INode tableNode;

		private vx7n eventArgs;

		private nVfk hoverState;

		private bool exclusive = true;

		private Cursor hoverColumnCursor = Cursors.SizeWE;

		private Cursor resizeColumnCursor = Cursors.SizeWE;

		private Cursor blockedColumnCursor = Cursors.No;

		private Cursor hoverRowCursor = Cursors.SizeNS;

		private Cursor resizeRowCursor = Cursors.SizeNS;

		private Cursor blockedRowCursor = Cursors.No;

		/// <summary>
		/// Reset to true on each hover. StripeResizeHandler updates it during moves to choose
		/// between the resize and blocked cursors.
		/// </summary>
		private bool canResize = true;

		/// <summary>
		/// Created for a single drag. It resizes one leaf stripe, and optionally its neighbor,
		/// through FSxU handles. It also moves the collected content nodes and bends or reshapes
		/// the table node, all grouped in one compound edit.
		/// </summary>
		private class StripeResizeHandler : Gx5F
		{
			/// <summary>
			/// Before InitializeDrag creates the handles, and always for a stripe that is not
			/// resizable, this returns a new empty PxrR.
			/// </summary>
			public jxy3 Location
			{
				get
				{
					if (this.stripeHandle == null) {
						jxy3 result = new PxrR();
						return result;
					}
					return this.stripeHandle.Location;
				}
			}

			/// <summary>
			/// The stripe that gets resized is the leaf reached from the hit stripe. It is
			/// resizable only when a Gxh4 is found on it and, if a neighbor is taken, on the
			/// neighbor as well. A neighbor is looked up only when h is true.
			/// </summary>
			public StripeResizeHandler(MxHz a, INode f, yVzz g, bool h, bool j)
			{
				this.resizeNeighbor = h;
				this.moveContent = j;
				this.stripe = rSgk.StripeResizeHandler.GetLeafStripe(a, g);
				this.resizable = (PxaH.TxaJ<Gxh4>(this.stripe) != null);
				MxHz neighbor;
				if (h) {
					neighbor = rSgk.StripeResizeHandler.GetNeighborStripe(this.stripe, g);
				} else {
					neighbor = null;
				}
				this.neighborStripe = neighbor;
				if (this.neighborStripe != null) {
					this.resizable &= (PxaH.TxaJ<Gxh4>(this.neighborStripe) != null);
				}
				this.tableNode = f;
				this.border = g;
			}

			/// <summary>
			/// Returns before doing anything when the stripe is not resizable. It also returns
			/// early, after creating compoundEdit and edgeHelper, when the stripe has no O0o2.
			/// </summary>
			public void InitializeDrag(ex9E a)
			{
				if (!this.resizable) {
					return;
				}
				this.compoundEdit = new nVU9("Resize Stripe", "Resize Stripe");
				this.edgeHelper = new GVUl();
				if (this.stripe.O0o2 == null) {
					return;
				}
				this.table = this.stripe.O0o2;
				this.reshapeHandler = PxaH.TxaJ<yxs2>(this.tableNode);
				HashSet<INode> nodes = new HashSet<INode>();
				HashSet<WxLX> bends = new HashSet<WxLX>();
				HashSet<MxHz> stripes = new HashSet<MxHz>();
				ex9E ex9E = rSgk.StripeResizeHandler.CreateChildContext(a);
				// Math.Max(0, MaxValue) and Math.Min(0, MinValue) give extreme values, so the drag
				// starts with no limit on any side.
				this.dragBounds = new InsetsD(Math.Max(0.0, double.MaxValue), Math.Max(0.0, double.MaxValue), Math.Min(0.0, double.MinValue), Math.Min(0.0, double.MinValue));
				// Only without neighbor resizing: the stripes beside the border are collected,
				// their nodes and bends too when moveContent is set, and the drag limits come from
				// the other child nodes of the table.
				if (!this.resizeNeighbor) {
					this.CollectAdjacentStripes(this.stripe, stripes);
					if (this.moveContent) {
						OVlV.XVlg(ex9E, stripes, nodes, bends, this.tableNode);
					}
					bool hasOtherNodes = false;
					ox6I ox6I = Xx6i.hx62(ex9E);
					if (ox6I != null) {
						SxoS otherNodesBounds = new SxoS((GxoV)RectD.Empty);
						P3Gr insetsProvider = PxaH.TxaJ<P3Gr>(this.tableNode);
						foreach (INode child in zxzq.yxzO(ox6I).uxzr(this.tableNode))
						{
							if (!nodes.Contains(child)) {
								hasOtherNodes = true;
								mxor.nxoN(otherNodesBounds, otherNodesBounds, child.Layout);
							}
						}
						RectD limits = mxor.cxoI(otherNodesBounds);
						if (insetsProvider != null) {
							RectD bounds = mxor.cxoI(otherNodesBounds);
							limits = bounds.HxrN(insetsProvider.b0e4(this.tableNode));
						}
						RectD tableBounds = mxor.cxoI(this.tableNode.Layout);
						if (hasOtherNodes) {
							// Left and Top are clamped to be at least 0, Right and Bottom to be at
							// most 0. Example: with limits.zxru 40 and table zxru 10, Left is 30;
							// with limits.zxru 5 it becomes 0.
							this.dragBounds = new InsetsD(Math.Max(0.0, limits.zxru - tableBounds.zxru), Math.Max(0.0, limits.zxoW - tableBounds.zxoW), Math.Min(0.0, limits.QxrF - tableBounds.QxrF), Math.Min(0.0, limits.kxrY - tableBounds.kxrY));
						} else {
							this.dragBounds = new InsetsD(Math.Max(0.0, double.MaxValue), Math.Max(0.0, double.MaxValue), Math.Min(0.0, double.MinValue), Math.Min(0.0, double.MinValue));
						}
					}
				}
				this.InitializeHandles(a, this.stripe is uxTH);
				this.originalTableSize = D3EN.w3EI(this.table.Layout);
				this.stripeHandle.InitializeDrag(ex9E);
				if (this.neighborHandle != null) {
					// Offset from the stripe handle to the neighbor handle. It is added to both
					// points whenever the neighbor handle is moved or finished.
					this.neighborOffset = cxou.Ux5E(this.neighborHandle.Location) - cxou.Ux5E(this.Location);
					this.neighborHandle.InitializeDrag(ex9E);
				}
				// Called after the handles have initialized their drags, and before the content
				// handler is built.
				this.compoundEdit.GVUQ(ex9E);
				if (!this.resizeNeighbor) {
					// One v386 covers every collected node and bend, each registered with the
					// table node, so a single handler moves them together.
					v386<GxZi> composite = new v386<GxZi>();
					foreach (INode node in nodes)
					{
						composite.a((GxZi)this.tableNode, (VxaX)node);
					}
					foreach (WxLX bend in bends)
					{
						composite.a((GxZi)this.tableNode, (VxaX)bend);
					}
					this.contentHandler = composite;
					// edgeHelper gets mVUr before the content drag starts and d after it.
					// CancelDrag and DragFinished end it with FVU5 or wVUo.
					this.edgeHelper.mVUr(ex9E);
					this.contentHandler.InitializeDrag(ex9E);
					this.edgeHelper.d(ex9E);
				}
				if (this.reshapeHandler != null) {
					this.reshapeHandler.L041(ex9E);
					// Bounds are captured once here. Every later reshape call passes these bounds
					// plus the insets derived from the change in table size.
					this.originalBounds = mxor.cxoI(this.reshapeHandler.QSDl);
				}
			}

			/// <summary>
			/// Collects the stripes on the dragged side of a, then repeats this for a's parent
			/// until nx1A.Fx1m is true for it. Example: if nx1A.bx1u(a) yields [A, B, C] and a is
			/// B, a trailing border adds C and a leading border adds A.
			/// </summary>
			private void CollectAdjacentStripes(MxHz a, HashSet<MxHz> f)
			{
				if (this.border == yVzz.TrailingBorder) {
					foreach (MxHz item in nx1A.bx1u(a).Reverse<MxHz>().TakeWhile((MxHz x) => x != a))
					{
						f.Add(item);
					}
					MxHz parent = nx1A.Bx1h(a);
					if (!nx1A.Fx1m(parent)) {
						this.CollectAdjacentStripes(parent, f);
					}
				} else if (this.border == yVzz.LeadingBorder) {
					foreach (MxHz item2 in nx1A.bx1u(a).TakeWhile((MxHz x) => x != a))
					{
						f.Add(item2);
					}
					MxHz parent = nx1A.Bx1h(a);
					if (!nx1A.Fx1m(parent)) {
						this.CollectAdjacentStripes(parent, f);
					}
				}
			}

			/// <summary>
			/// A stripe that is not resizable only reports that it cannot resize. The requested x
			/// and y are saved before clamping, so that any later limit becomes visible.
			/// </summary>
			public void HandleMove(ex9E a, PointD f, PointD g)
			{
				if (!this.resizable) {
					this.UpdateCanResize(a, false);
					return;
				}
				double x = g.X;
				double y = g.Y;
				if (!this.resizeNeighbor) {
					// Caps the offset from f at the matching dragBounds side: at most Top or Left
					// for North and West, at least Right or Bottom for East and South.
					switch (this.handlePosition) {
					case zaldaNia.Controls.Input.HandlePositions.North:
						if (g.Y - f.Y > this.dragBounds.Top) {
							g = new PointD(g.X, f.Y + this.dragBounds.Top);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.West:
						if (g.X - f.X > this.dragBounds.Left) {
							g = new PointD(f.X + this.dragBounds.Left, g.Y);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.East:
						if (g.X - f.X < this.dragBounds.Right) {
							g = new PointD(f.X + this.dragBounds.Right, g.Y);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.South:
						if (g.Y - f.Y < this.dragBounds.Bottom) {
							g = new PointD(g.X, f.Y + this.dragBounds.Bottom);
						}
						break;
					}
				}
				ex9E ex9E = rSgk.StripeResizeHandler.CreateChildContext(a);
				FSxU handle = this.stripeHandle;
				handle.HandleMove(ex9E, f, g);
				// canResize is true only when the handle ended exactly at the unclamped request.
				// Example: East handle, f.X 100, g.X 70, Right -20: g.X is clamped to 80, the
				// location 80 differs from 70, so the blocked cursor is shown.
				switch (this.handlePosition) {
				case zaldaNia.Controls.Input.HandlePositions.North:
				case zaldaNia.Controls.Input.HandlePositions.South:
					this.UpdateCanResize(a, handle.Location.Y == y);
					break;
				case zaldaNia.Controls.Input.HandlePositions.West:
				case zaldaNia.Controls.Input.HandlePositions.East:
					this.UpdateCanResize(a, handle.Location.X == x);
					break;
				}
				if (this.neighborHandle != null && this.resizeNeighbor) {
					this.neighborHandle.HandleMove(ex9E, f + this.neighborOffset, g + this.neighborOffset);
				}
				// Content follows the handle's actual location, not the requested point, so it
				// stays aligned when the handle was limited.
				if (!this.resizeNeighbor && this.contentHandler != null) {
					this.contentHandler.HandleMove(ex9E, f, cxou.Ux5E(handle.Location));
				}
				// The table-size change since the drag started is passed to the reshape handler as
				// insets on the side being dragged.
				if (this.reshapeHandler != null) {
					SizeD svalue = D3EN.w3EI(this.table.Layout);
					double x2 = svalue.Width - this.originalTableSize.Width;
					double y2 = svalue.Height - this.originalTableSize.Height;
					InsetsD insetsD = this.GetReshapeInsets(x2, y2);
					this.reshapeHandler.l04k(ex9E, this.originalBounds, this.originalBounds.HxrN(insetsD));
				}
			}

			/// <summary>
			/// Reaches the owning mode through the context's C0yJ. It does nothing when that is not
			/// an rSgk.
			/// </summary>
			private void UpdateCanResize(ex9E a, bool f)
			{
				rSgk rSgk = a.C0yJ as rSgk;
				if (rSgk != null) {
					rSgk.SetCanResize(f);
				}
			}

			/// <summary>
			/// Only the side matching handlePosition gets a value: the width change for West and
			/// East, the height change for North and South. Any other position gives default
			/// insets.
			/// </summary>
			private InsetsD GetReshapeInsets(double a, double f)
			{
				switch (this.handlePosition) {
				case zaldaNia.Controls.Input.HandlePositions.North:
					return new InsetsD(0.0, f, 0.0, 0.0);
				case zaldaNia.Controls.Input.HandlePositions.West:
					return new InsetsD(a, 0.0, 0.0, 0.0);
				case zaldaNia.Controls.Input.HandlePositions.East:
					return new InsetsD(0.0, 0.0, a, 0.0);
				case zaldaNia.Controls.Input.HandlePositions.South:
					return new InsetsD(0.0, 0.0, 0.0, f);
				default:
					return default(InsetsD);
				}
			}

			/// <summary>
			/// Rolls back in the same order as the drag. compoundEdit receives cVUq, and the
			/// reshape handler receives N04A with the original bounds. Every per-drag helper is
			/// cleared at the end.
			/// </summary>
			public void CancelDrag(ex9E a, PointD f)
			{
				if (!this.resizable) {
					return;
				}
				ex9E ex9E = rSgk.StripeResizeHandler.CreateChildContext(a);
				this.stripeHandle.CancelDrag(ex9E, f);
				if (this.neighborHandle != null && this.resizeNeighbor) {
					this.neighborHandle.CancelDrag(ex9E, f);
				}
				if (!this.resizeNeighbor && this.contentHandler != null) {
					this.contentHandler.CancelDrag(ex9E, f);
					this.edgeHelper.FVU5(ex9E);
				}
				this.compoundEdit.cVUq(ex9E);
				this.contentHandler = null;
				this.compoundEdit = null;
				this.edgeHelper = null;
				if (this.reshapeHandler != null) {
					this.reshapeHandler.N04A(ex9E, this.originalBounds);
				}
				this.reshapeHandler = null;
			}

			/// <summary>
			/// Applies the same dragBounds clamp as HandleMove before committing. compoundEdit is
			/// finished with fVUC only when it exists, and the final table-size change is passed to
			/// M04T.
			/// </summary>
			public void DragFinished(ex9E a, PointD f, PointD g)
			{
				if (!this.resizable) {
					return;
				}
				if (!this.resizeNeighbor) {
					switch (this.handlePosition) {
					case zaldaNia.Controls.Input.HandlePositions.North:
						if (g.Y - f.Y > this.dragBounds.Top) {
							g = new PointD(g.X, f.Y + this.dragBounds.Top);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.West:
						if (g.X - f.X > this.dragBounds.Left) {
							g = new PointD(f.X + this.dragBounds.Left, g.Y);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.East:
						if (g.X - f.X < this.dragBounds.Right) {
							g = new PointD(f.X + this.dragBounds.Right, g.Y);
						}
						break;
					case zaldaNia.Controls.Input.HandlePositions.South:
						if (g.Y - f.Y < this.dragBounds.Bottom) {
							g = new PointD(g.X, f.Y + this.dragBounds.Bottom);
						}
						break;
					}
				}
				ex9E ex9E = rSgk.StripeResizeHandler.CreateChildContext(a);
				this.stripeHandle.DragFinished(ex9E, f, g);
				if (this.neighborHandle != null && this.resizeNeighbor) {
					this.neighborHandle.DragFinished(ex9E, f + this.neighborOffset, g + this.neighborOffset);
				}
				if (!this.resizeNeighbor && this.contentHandler != null) {
					this.contentHandler.DragFinished(ex9E, f, cxou.Ux5E(this.stripeHandle.Location));
					this.edgeHelper.wVUo(ex9E);
				}
				if (this.compoundEdit != null) {
					this.compoundEdit.fVUC(ex9E);
				}
				this.contentHandler = null;
				this.compoundEdit = null;
				this.edgeHelper = null;
				if (this.reshapeHandler != null) {
					SizeD svalue = D3EN.w3EI(this.table.Layout);
					double x2 = svalue.Width - this.originalTableSize.Width;
					double y2 = svalue.Height - this.originalTableSize.Height;
					InsetsD insetsD = this.GetReshapeInsets(x2, y2);
					this.reshapeHandler.M04T(ex9E, this.originalBounds, this.originalBounds.HxrN(insetsD));
				}
				this.reshapeHandler = null;
			}

			/// <summary>
			/// Child context whose parent is the owning mode. A lookup for uxnI.ASeq returns
			/// uxnI.ASeq.a(), a lookup for g3GJ returns the shared DenyAll, and any other type
			/// returns null.
			/// </summary>
			private static ex9E CreateChildContext(ex9E a)
			{
				return SVoF.lV5W(a.C0yJ, a, (context, type) =>
				{
					if (type == typeof(uxnI.ASeq)) {
						return uxnI.ASeq.a();
					}
					if (type == typeof(g3GJ)) {
						return rSgk.StripeResizeHandler.DenyAll.Instance;
					}
					return null;
				});
			}

			/// <summary>
			/// Rows get North for a leading border and South for a trailing one; columns get West
			/// and East. The neighbor always uses the opposite side. Content is collected only when
			/// moveContent is set.
			/// </summary>
			private void InitializeHandles(ex9E a, bool f)
			{
				if (f) {
					this.handlePosition = ((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.North : zaldaNia.Controls.Input.HandlePositions.South);
				} else {
					this.handlePosition = ((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.West : zaldaNia.Controls.Input.HandlePositions.East);
				}
				IList<INode> list = new List<INode>();
				if (this.moveContent) {
					rSgk.StripeResizeHandler.CollectNodes(this.stripe, list, a, this.handlePosition, this.tableNode);
				}
				SxoS stripeContent = new SxoS();
				foreach (INode node in list)
				{
					mxor.nxoN(stripeContent, stripeContent, node.Layout);
				}
				IList<INode> list2 = new List<INode>();
				if (this.neighborStripe != null && this.moveContent) {
					rSgk.StripeResizeHandler.CollectNodes(this.neighborStripe, list2, a, f ? ((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.South : zaldaNia.Controls.Input.HandlePositions.North) : ((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.East : zaldaNia.Controls.Input.HandlePositions.West), this.tableNode);
				}
				SxoS neighborContent = new SxoS();
				foreach (INode node2 in list2)
				{
					mxor.nxoN(neighborContent, neighborContent, node2.Layout);
				}
				// The neighbor's content bounds are adjusted with HxrN using the neighbor stripe's
				// own insets before they are used.
				if (this.neighborStripe != null) {
					neighborContent = new SxoS((GxoV)mxor.cxoI(neighborContent).HxrN(this.neighborStripe.Insets));
				}
				double num = f ? this.AdjustRowBounds((uxTH)this.stripe, a, stripeContent, false) : this.AdjustColumnBounds((kxHu)this.stripe, a, stripeContent, false);
				this.stripeHandle = this.CreateHandle(this.handlePosition, this.stripe, a);
				this.stripeHandle.jSxp = stripeContent;
				if (this.neighborStripe != null) {
					if (f) {
						this.neighborHandle = this.CreateHandle((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.South : zaldaNia.Controls.Input.HandlePositions.North, this.neighborStripe, a);
					} else {
						this.neighborHandle = this.CreateHandle((this.border == yVzz.LeadingBorder) ? zaldaNia.Controls.Input.HandlePositions.East : zaldaNia.Controls.Input.HandlePositions.West, this.neighborStripe, a);
					}
					// With neighbor resizing, each handle's QSxF is the stripe's nx1A.PxkB value
					// plus the amount computed for the other stripe, on the resized axis only.
					// Otherwise the neighbor gets a MinimumSize of at least its content plus
					// insets, and both QSxF values are unbounded.
					if (this.resizeNeighbor) {
						double num2 = f ? this.AdjustRowBounds((uxTH)this.neighborStripe, a, neighborContent, true) : this.AdjustColumnBounds((kxHu)this.neighborStripe, a, neighborContent, true);
						this.stripeHandle.QSxF = (fxog)(f ? new SizeD(SizeD.Infinite.Width, nx1A.PxkB(this.stripe) + num2) : new SizeD(nx1A.PxkB(this.stripe) + num2, SizeD.Infinite.Height));
						this.neighborHandle.jSxp = neighborContent;
						this.neighborHandle.QSxF = (fxog)(f ? new SizeD(SizeD.Infinite.Width, nx1A.PxkB(this.neighborStripe) + num) : new SizeD(nx1A.PxkB(this.neighborStripe) + num, SizeD.Infinite.Height));
					} else {
						double num3 = f ? Math.Max(nx1A.gx1n(this.neighborStripe), neighborContent.Height + this.neighborStripe.Insets.VerticalInsets) : Math.Max(nx1A.gx1n(this.neighborStripe), neighborContent.Width + this.neighborStripe.Insets.HorizontalInsets);
						this.neighborHandle.MinimumSize = (fxog)(f ? new SizeD(0.0, num3) : new SizeD(num3, 0.0));
						this.neighborHandle.QSxF = (fxog)SizeD.Infinite;
						this.stripeHandle.QSxF = (fxog)SizeD.Infinite;
					}
				} else {
					this.stripeHandle.QSxF = (fxog)SizeD.Infinite;
				}
			}

			private FSxU CreateHandle(zaldaNia.Controls.Input.HandlePositions a, MxHz f, ex9E g)
			{
				cxkp n = this.CreateReshapeable(f, g);
				return new FSxU(a, n);
			}

			/// <summary>
			/// Selects child nodes of j whose edge on handle side h lies within the stripe's bounds
			/// after Hxri(0.001). North and West test the node's Layout.Y or X; South and East test
			/// its mxor.Exo1 or hxo2 value.
			/// </summary>
			private static void CollectNodes(MxHz a, ICollection<INode> f, ex9E g, zaldaNia.Controls.Input.HandlePositions h, INode j)
			{
				ox6I ox6I = Xx6i.hx62(g);
				if (ox6I != null) {
					RectD stripeBounds = nx1A.sxk0(a, j, g);
					RectD bounds = stripeBounds.Hxri(0.001);
					foreach (INode node in zxzq.yxzO(ox6I).uxzr(j))
					{
						bool flag = false;
						switch (h) {
						case zaldaNia.Controls.Input.HandlePositions.North:
							flag = (bounds.Y <= node.Layout.Y && mxor.Exo1((GxoV)bounds) >= node.Layout.Y);
							break;
						case zaldaNia.Controls.Input.HandlePositions.West:
							flag = (bounds.X <= node.Layout.X && mxor.hxo2((GxoV)bounds) >= node.Layout.X);
							break;
						case zaldaNia.Controls.Input.HandlePositions.East:
							flag = (bounds.X <= mxor.hxo2(node.Layout) && mxor.hxo2((GxoV)bounds) >= mxor.hxo2(node.Layout));
							break;
						case zaldaNia.Controls.Input.HandlePositions.South:
							flag = (bounds.Y <= mxor.Exo1(node.Layout) && mxor.Exo1((GxoV)bounds) >= mxor.Exo1(node.Layout));
							break;
						}
						if (flag) {
							f.Add(node);
						}
					}
				}
			}

			/// <summary>
			/// num starts as the stripe height minus nx1A.gx1n(a). Example: height 100 and gx1n 30
			/// give num 70 and a space 30 high, at the top of the stripe when the border matches,
			/// otherwise moved down by 70.
			/// </summary>
			private double AdjustRowBounds(uxTH a, ex9E f, SxoS g, bool h)
			{
				RectD rectD = nx1A.sxk0(a, this.tableNode, f);
				double num = rectD.Height - nx1A.gx1n(a);
				SxoS space;
				if (this.border == (h ? yVzz.LeadingBorder : yVzz.TrailingBorder)) {
					space = new SxoS(rectD.X, rectD.Y, rectD.Width, rectD.Height - num);
				} else {
					space = new SxoS(rectD.X, rectD.Y + num, rectD.Width, rectD.Height - num);
				}
				// The content's gaps to the stripe edges are clamped to be at least 0. Without h,
				// the content is adjusted with HxrN using these gaps, each limited by the stripe's
				// own Top or Bottom inset, before mxor.nxoN combines it with space.
				double num2 = Math.Max(0.0, g.Y - rectD.Y);
				double num3 = Math.Max(0.0, rectD.kxrY - mxor.Exo1(g));
				InsetsD val;
				if (!h) {
					val = new InsetsD(0.0, Math.Min(a.Insets.Top, num2), 0.0, Math.Min(num3, a.Insets.Bottom));
				} else {
					val = default(InsetsD);
				}
				InsetsD insets = val;
				RectD val2 = mxor.cxoI(g).HxrN(insets);
				mxor.nxoN(g, (GxoV)val2, space);
				num = Math.Abs((this.border == (h ? yVzz.TrailingBorder : yVzz.LeadingBorder)) ? (rectD.Y - g.Y) : (rectD.BottomRight.Y - mxor.bxoA(g).Y));
				return num;
			}

			/// <summary>
			/// Same computation as AdjustRowBounds, along X, using the stripe width and the Left
			/// and Right insets.
			/// </summary>
			private double AdjustColumnBounds(kxHu a, ex9E f, SxoS g, bool h)
			{
				RectD rectD = nx1A.sxk0(a, this.tableNode, f);
				double num = rectD.Width - nx1A.gx1n(a);
				SxoS space;
				if (this.border == (h ? yVzz.LeadingBorder : yVzz.TrailingBorder)) {
					space = new SxoS(rectD.X, rectD.Y, rectD.Width - num, rectD.Height);
				} else {
					space = new SxoS(rectD.X + num, rectD.Y, rectD.Width - num, rectD.Height);
				}
				double num2 = Math.Max(0.0, g.X - rectD.X);
				double num3 = Math.Max(0.0, rectD.QxrF - mxor.hxo2(g));
				InsetsD val;
				if (!h) {
					val = new InsetsD(Math.Min(a.Insets.Left, num2), 0.0, Math.Min(num3, a.Insets.Right), 0.0);
				} else {
					val = default(InsetsD);
				}
				InsetsD insets = val;
				RectD val2 = mxor.cxoI(g).HxrN(insets);
				mxor.nxoN(g, (GxoV)val2, space);
				num = Math.Abs((this.border == (h ? yVzz.TrailingBorder : yVzz.LeadingBorder)) ? (rectD.X - g.X) : (rectD.BottomRight.X - mxor.bxoA(g).X));
				return num;
			}

			private cxkp CreateReshapeable(MxHz a, ex9E f)
			{
				return new rSgk.StripeReshapeBounds(f, a, this.tableNode);
			}

			/// <summary>
			/// Keeps descending through nx1A.gx1F: first child for a leading border, last child
			/// otherwise, until a stripe has no children. Example: leading border, children [P, Q],
			/// P has [R, S], so the result is R.
			/// </summary>
			private static MxHz GetLeafStripe(MxHz a, yVzz f)
			{
				IEnumerable<MxHz> enumerable = nx1A.gx1F(a);
				if (enumerable.GetEnumerator().MoveNext()) {
					if (f == yVzz.LeadingBorder) {
						return rSgk.StripeResizeHandler.GetLeafStripe(enumerable.First<MxHz>(), f);
					}
					return rSgk.StripeResizeHandler.GetLeafStripe(enumerable.Last<MxHz>(), f);
				} else {
					MxHz result = a;
					return result;
				}
			}

			/// <summary>
			/// Returns the previous entry of nx1A.hx1z(a) for a leading border and the next entry
			/// for a trailing border. Returns null at the matching end of the list and for any
			/// other border value.
			/// </summary>
			private static MxHz GetNeighborStripe(MxHz a, yVzz f)
			{
				List<MxHz> list = new List<MxHz>(nx1A.hx1z(a));
				if (f == yVzz.LeadingBorder) {
					int item = list.IndexOf(a);
					if (item != 0) {
						return list[item - 1];
					}
				} else if (f == yVzz.TrailingBorder) {
					int num = list.IndexOf(a);
					if (num != list.Count - 1) {
						return list[num + 1];
					}
				}
				return null;
			}

			private readonly bool resizeNeighbor;

			private readonly bool moveContent;

			private readonly MxHz stripe;

			private readonly MxHz neighborStripe;

			private readonly INode tableNode;

			private readonly yVzz border;

			private FSxU stripeHandle;

			private FSxU neighborHandle;

			private PointD neighborOffset;

			private yxs2 reshapeHandler;

			private RectD originalBounds;

			private WxkL table;

			private SizeD originalTableSize;

			private zaldaNia.Controls.Input.HandlePositions handlePosition;

			private Gx5F contentHandler;

			private nVU9 compoundEdit;

			private GVUl edgeHelper;

			private InsetsD dragBounds;

			/// <summary>
			/// Computed once in the constructor. When false, every drag method returns early, so
			/// nothing is edited.
			/// </summary>
			private readonly bool resizable;

			/// <summary>
			/// Answers false to every g3GJ query and ignores w0qt. CreateChildContext hands out
			/// this one shared instance.
			/// </summary>
			private class DenyAll : g3GJ
			{
				public DenyAll()
				{
				}

				public bool G0qF(ex9E a, INode f)
				{
					return false;
				}

				public bool U0qh(ex9E a, INode f)
				{
					return false;
				}

				public bool c0qY(ex9E a, INode f, INode g)
				{
					return false;
				}

				public void w0qt(ex9E a, INode f, INode g)
				{
				}

				public static rSgk.StripeResizeHandler.DenyAll Instance = new rSgk.StripeResizeHandler.DenyAll();
			}
		}

		/// <summary>
		/// Bounds that a handle resizes. The setters update the stored copy taken from nx1A.sxk0
		/// when the object was built.
		/// </summary>
		private class StripeReshapeBounds : cxkp, Gxh4, fxog, jxOa, jxy3, GxoV
		{
			public StripeReshapeBounds(ex9E a, MxHz f, INode g)
			{
				this.stripe = f;
				this.bounds = (SxoS)nx1A.sxk0(f, g, a);
			}

			public double Width
			{
				get
				{
					return this.bounds.Width;
				}
				// Also forwards the new width to the stripe's Gxh4 when one is found. The local
				// copy is updated in either case.
				set
				{
					Gxh4 gxh = PxaH.TxaJ<Gxh4>(this.stripe);
					if (gxh != null) {
						gxh.Width = value;
					}
					this.bounds.Width = value;
				}
			}

			public double Height
			{
				get
				{
					return this.bounds.Height;
				}
				set
				{
					Gxh4 gxh = PxaH.TxaJ<Gxh4>(this.stripe);
					if (gxh != null) {
						gxh.Height = value;
					}
					this.bounds.Height = value;
				}
			}

			public double X
			{
				get
				{
					return this.bounds.X;
				}
				// X and Y change only the local copy and never reach the stripe.
				set
				{
					this.bounds.X = value;
				}
			}

			public double Y
			{
				get
				{
					return this.bounds.Y;
				}
				set
				{
					this.bounds.Y = value;
				}
			}

			private readonly MxHz stripe;

			private SxoS bounds;
		}
	}
}
