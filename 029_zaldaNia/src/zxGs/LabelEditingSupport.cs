/*
 * Drives interactive label text editing and label creation for owners and selected items on top of
 * a TextEditorInputMode. Each entry point first builds a gVLN and offers it to OnQueryLabelEditing
 * or OnQueryLabelAdding. If nothing marked it handled, the args then go to a tVZu obtained through
 * PxaH.TxaJ. The handled and canceled flags, Label and AVyW on those args decide whether to edit
 * an existing label, add a new one or stop. StartEditing then fills, places and opens the shared
 * editor, and per-call closure objects turn its finished or canceled events into the Task<sxyv>
 * these methods return: the edited or created label, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
	internal abstract partial class LabelEditingSupport
	{
		/// <summary>
		/// Every use of EditablePredicate, and of AddLabelPredicate below, invokes it without a
		/// null check, so both must be set before the selection methods or CanAddLabelTo run.
		/// </summary>
		internal Predicate<GxZi> EditablePredicate;
		internal Predicate<sxyv> LabelPredicate;
		/// <summary>
		/// Consulted by CanAddLabelTo only for items that are already zxZu owners.
		/// </summary>
		internal Predicate<GxZi> AddLabelPredicate;

		protected abstract TextEditorInputMode TextEditor { get; }

		protected abstract void SetLabelText([Fxfb] sxyv label, [Fxfb] string text);

		protected abstract void OnValidateLabelText([Fxfb] YVZI args);

		protected abstract void OnLabelTextEditingStarted([Fxfb] sxyv label);

		protected abstract void OnLabelTextEditingCanceled([Fxfb] sxyv label);

		protected abstract ex9E InputModeContext { get; }

		[Fxfb]
		protected abstract Tx8L GetLayoutParameter([Fxfb] zxZu owner);

		[Fxfb]
		protected abstract WxZ6 GetLabelStyle([Fxfb] zxZu owner);

		[Fxfb]
		protected abstract ex9E GetEditContext();

		[CanBeNull]
		protected abstract sxyv CreateLabel([Fxfb] zxZu owner, [Fxfb] string text, SizeD? preferredSize, [Fxfb] Tx8L layoutParameter, [Fxfb] WxZ6 style, object tag);

		internal abstract void ChangeLabelText([Fxfb] sxyv label, [Fxfb] string text);

		protected abstract void OnQueryLabelAdding([Fxfb] gVLN args);

		protected abstract void OnQueryLabelEditing([Fxfb] gVLN args);

		protected abstract void OnLabelAdded([Fxfb] ExXQ args);

		protected abstract void OnLabelEdited([Fxfb] ExXQ args);

		protected abstract IEnumerable<GxZi> GetSelectedItems();

		/// <summary>
		/// Asks about the owner as a whole first, then about a label that reply names, and
		/// otherwise scans owner.Labels in order, returning the first label that labelFilter
		/// accepts. Example: a handler that sets Label on the owner query makes those args handled.
		/// The named label is then queried again and, unless that reply cancels, must still pass
		/// labelFilter to be Found.
		/// </summary>
		internal HVLq FindLabelToEdit(zxZu owner, Predicate<sxyv> labelFilter, out gVLN result)
		{
			gVLN ownerArgs = this.QueryLabelEditing(owner, null, true);
			if (ownerArgs.QVLH())
			{
				if (ownerArgs.JVL6())
				{
					result = null;
					return HVLq.Canceled;
				}
				// Handled owner args that name neither a label nor an owner fall through to the
				// scan below.
				if (ownerArgs.Label == null)
				{
					if (ownerArgs.Owner != null)
					{
						// Handled with no label but with an owner: NotFound is returned together
						// with the args, which can carry the handler's style, size and other
						// choices for adding a label.
						result = ownerArgs;
						return HVLq.NotFound;
					}
				}
				else
				{
					gVLN labelArgs = this.QueryLabelEditing(owner, ownerArgs.Label, false);
					if (labelArgs.QVLH())
					{
						if (labelArgs.JVL6())
						{
							result = null;
							return HVLq.Canceled;
						}
						if (labelFilter(labelArgs.Label))
						{
							result = labelArgs;
							return HVLq.Found;
						}
						result = null;
						return HVLq.NotFound;
					}
					// The second query left its args unhandled, so the label named by the owner
					// reply is tested instead.
					if (labelFilter(ownerArgs.Label))
					{
						result = ownerArgs;
						return HVLq.Found;
					}
					result = null;
					return HVLq.NotFound;
				}
			}
			foreach (sxyv label in owner.Labels)
			{
				gVLN labelArgs = this.QueryLabelEditing(null, label, false);
				if (labelArgs.QVLH())
				{
					// A cancel reply for one label ends the whole scan with NotFound, not
					// Canceled.
					if (labelArgs.JVL6())
					{
						result = null;
						return HVLq.NotFound;
					}
					if (labelArgs.Label != null && labelFilter(labelArgs.Label))
					{
						result = labelArgs;
						return HVLq.Found;
					}
				}
				// Unhandled replies, and handled ones without a passing label, fall back to
				// testing the label itself; the returned args are then marked handled through
				// lVLJ.
				if (labelFilter(label))
				{
					labelArgs.lVLJ(true);
					result = labelArgs;
					return HVLq.Found;
				}
			}
			result = null;
			return HVLq.NotFound;
		}

		/// <summary>
		/// Starts editing an existing label and returns a task that yields the label after
		/// SetLabelText on finish, or null on cancel; of the query replies only AVyW is used here.
		/// </summary>
		internal virtual Task<sxyv> EditLabel([Fxfb] sxyv label)
		{
			EditLabelClosure closure = new EditLabelClosure { support = this, label = label };
			gVLN args = this.QueryLabelEditing(closure.label.Owner, closure.label, false);
			if (!args.QVLH() && closure.label.Owner != null)
			{
				gVLN ownerArgs = this.QueryLabelEditing(closure.label.Owner, null, true);
				if (ownerArgs.QVLH() && ownerArgs.AVyW != null)
				{
					// Setting AVyW also marks args handled, so a configurator copied from the
					// owner reply skips the tVZu step below.
					args.AVyW = ownerArgs.AVyW;
				}
			}
			if (!args.QVLH() && closure.label.Owner != null)
			{
				tVZu helper = PxaH.TxaJ<tVZu>(closure.label.Owner);
				if (helper != null)
				{
					helper.z07p(args);
				}
			}
			closure.completion = new TaskSource<sxyv>();
			this.StartEditing(closure.label, new EventHandler<EventArgs>(closure.OnFinished), new EventHandler<EventArgs>(closure.OnCanceled), args.AVyW);
			return closure.completion.Completion;
		}

		/// <summary>
		/// Runs the same label, owner and tVZu queries as EditLabel and returns false only when the
		/// final args are handled and canceled; args is handed back so callers can read the
		/// handler's choices.
		/// </summary>
		internal bool CanEditLabel(sxyv label, out gVLN args)
		{
			args = this.QueryLabelEditing(label.Owner, label, false);
			if (!args.QVLH() && label.Owner != null)
			{
				gVLN ownerArgs = this.QueryLabelEditing(label.Owner, null, true);
				if (ownerArgs.QVLH() && ownerArgs.JVL6())
				{
					// VVLv marks args both canceled and handled, so the args a caller reads agree
					// with the false result.
					args.VVLv(true);
					return false;
				}
			}
			if (!args.QVLH() && label.Owner != null)
			{
				tVZu helper = PxaH.TxaJ<tVZu>(label.Owner);
				if (helper != null)
				{
					helper.z07p(args);
				}
			}
			return !args.QVLH() || !args.JVL6();
		}

		/// <summary>
		/// Opens the shared TextEditor for one label: any running edit is stopped with cancel, the
		/// box gets the label's text, the editor is placed from GetEditorLayout, the optional
		/// configurator may adjust it, and a fresh EditorHandlers object is attached before Editing
		/// is switched on.
		/// </summary>
		internal void StartEditing(
			[Fxfb] sxyv label,
			[CanBeNull] EventHandler<EventArgs> finishedHandler,
			[CanBeNull] EventHandler<EventArgs> canceledHandler,
			IVZz configurator)
		{
			EditorHandlers handlers = new EditorHandlers { finishedHandler = finishedHandler, support = this, label = label, canceledHandler = canceledHandler };
			// Done before this session's listeners are handed to the editor, so it concerns only
			// an edit already under way.
			this.StopEditing(true);
			this.TextEditor.TextBox.Text = handlers.label.Text;
			qxot layout = this.GetEditorLayout(handlers.label);
			this.TextEditor.Location = G3OP.W3Oe(layout).Oxyb();
			double upX = layout.UpX;
			double upY = layout.UpY;
			this.TextEditor.UpVector = new PxrR(upX, upY);
			this.TextEditor.Anchor = new PxrR(0.5, 0.5);
			if (configurator != null)
			{
				// The configurator runs after the default text and placement are set, so it sees
				// them, and any change it makes is not overwritten afterwards.
				configurator.Invoke(this.GetEditContext(), this.TextEditor, handlers.label);
			}
			// The delegates are kept in EditorHandlers fields so the very same instances can be
			// passed to SVZ3, hVZS and kVZM when the session ends.
			handlers.finishedListener = new EventHandler<KVZF>(handlers.OnEditingFinished);
			handlers.canceledListener = new EventHandler<KVZF>(handlers.OnEditingCanceled);
			handlers.startedListener = new EventHandler<KVZF>(handlers.OnEditingStarted);
			this.TextEditor.HVZx(handlers.finishedListener);
			this.TextEditor.lVZg(handlers.canceledListener);
			this.TextEditor.RVZe(handlers.startedListener);
			// Set last, once text, placement and listeners are in place.
			this.TextEditor.Editing = true;
		}

		[Fxfb]
		protected virtual qxot GetEditorLayout([Fxfb] sxyv label)
		{
			return Xx6i.Lxv3(label);
		}

		/// <summary>
		/// Does nothing when the editor is not editing; with cancel false, NS9s is called only when
		/// g0l2() returns false.
		/// </summary>
		internal virtual void StopEditing(bool cancel)
		{
			TextEditorInputMode editor = this.TextEditor;
			if (editor.Editing && (cancel || !editor.g0l2()))
			{
				editor.NS9s();
			}
		}

		/// <summary>
		/// Lets the adding query choose between an existing label and a new one. Unhandled args
		/// fall back to AddLabel with fresh args, canceled args yield an already completed null
		/// task, handled args without a Label add a label using their choices, and a named Label is
		/// edited with the reply's configurator.
		/// </summary>
		[Fxfb]
		internal virtual Task<sxyv> EditOwnerLabel([Fxfb] zxZu owner)
		{
			EditOwnerLabelClosure closure = new EditOwnerLabelClosure
			{
				support = this,
				args = new gVLN(this.GetEditContext(), owner, null)
			};
			this.OnQueryLabelAdding(closure.args);
			if (!closure.args.QVLH())
			{
				tVZu helper = PxaH.TxaJ<tVZu>(owner);
				if (helper != null)
				{
					helper.S07T(closure.args);
				}
			}
			if (!closure.args.QVLH())
			{
				return this.AddLabel(new gVLN(this.GetEditContext(), owner, null));
			}
			if (closure.args.JVL6())
			{
				// SetResult runs before returning, so anyone awaiting this task continues at once
				// with null.
				TaskSource<sxyv> canceled = new TaskSource<sxyv>();
				canceled.SetResult(null);
				return canceled.Completion;
			}
			if (closure.args.Label == null)
			{
				return this.AddLabel(closure.args);
			}
			closure.completion = new TaskSource<sxyv>();
			this.StartEditing(closure.args.Label, new EventHandler<EventArgs>(closure.OnFinished), new EventHandler<EventArgs>(closure.OnCanceled), closure.args.AVyW);
			return closure.completion.Completion;
		}

		/// <summary>
		/// Runs the adding queries and returns a completed null task on cancel. Handled args
		/// without a Label are passed on with their choices, while unhandled args, or handled ones
		/// naming a Label, lead to AddLabel with fresh args for the owner.
		/// </summary>
		[Fxfb]
		internal virtual Task<sxyv> AddLabel([Fxfb] zxZu owner)
		{
			gVLN args = new gVLN(this.GetEditContext(), owner, null);
			this.OnQueryLabelAdding(args);
			if (!args.QVLH())
			{
				tVZu helper = PxaH.TxaJ<tVZu>(owner);
				if (helper != null)
				{
					helper.S07T(args);
				}
			}
			if (args.QVLH())
			{
				if (args.JVL6())
				{
					TaskSource<sxyv> canceled = new TaskSource<sxyv>();
					canceled.SetResult(null);
					return canceled.Completion;
				}
				if (args.Label == null)
				{
					return this.AddLabel(args);
				}
			}
			return this.AddLabel(new gVLN(this.GetEditContext(), owner, null));
		}

		/// <summary>
		/// Edits a placeholder YxkF with empty text; only after validation does CreateLabel produce
		/// the label the task returns. A layout parameter or style the args leave unset comes from
		/// GetLayoutParameter or GetLabelStyle.
		/// </summary>
		[Fxfb]
		internal virtual Task<sxyv> AddLabel(gVLN args)
		{
			AddLabelClosure closure = new AddLabelClosure { support = this, owner = args.Owner };
			closure.layoutParameter = args.gVLh ?? this.GetLayoutParameter(closure.owner);
			closure.style = args.IVLX ?? this.GetLabelStyle(closure.owner);
			closure.preferredSize = args.pVLs;
			closure.tag = args.Tag;
			closure.label = new YxkF(closure.owner, string.Empty, closure.layoutParameter);
			SizeD size = closure.preferredSize ?? closure.style.Renderer.GetPreferredSize(closure.label, closure.style);
			// Each side is raised to a minimum of 10 wide by 20 high: a measured 4 by 12 becomes
			// 10 by 20, while 80 by 16 becomes 80 by 20.
			closure.label.PreferredSize = new SizeD(Math.Max(10.0, size.Width), Math.Max(20.0, size.Height));
			closure.completion = new TaskSource<sxyv>();
			this.StartEditing(closure.label, new EventHandler<EventArgs>(closure.OnFinished), new EventHandler<EventArgs>(closure.OnCanceled), args.AVyW);
			return closure.completion.Completion;
		}

		/// <summary>
		/// Same decision as AddLabel(zxZu), but the fallback calls AddLabel(owner), so
		/// OnQueryLabelAdding and the tVZu step run a second time on fresh args.
		/// </summary>
		[Fxfb]
		internal virtual Task<sxyv> QueryAndAddLabel([Fxfb] zxZu owner)
		{
			gVLN args = new gVLN(this.GetEditContext(), owner, null);
			this.OnQueryLabelAdding(args);
			if (!args.QVLH())
			{
				tVZu helper = PxaH.TxaJ<tVZu>(owner);
				if (helper != null)
				{
					helper.S07T(args);
				}
			}
			if (args.QVLH())
			{
				if (args.JVL6())
				{
					TaskSource<sxyv> canceled = new TaskSource<sxyv>();
					canceled.SetResult(null);
					return canceled.Completion;
				}
				if (args.Label == null)
				{
					return this.AddLabel(args);
				}
			}
			return this.AddLabel(owner);
		}

		internal virtual bool AddLabelToSelection()
		{
			// Only selected zxZu items accepted by AddLabelPredicate are offered, in selection
			// order.
			return this.AddLabelToAny(this.GetSelectedItems().Where(this.CanAddLabelTo).Cast<zxZu>());
		}

		/// <summary>
		/// Starts adding a label to the first owner whose reply is not canceled and returns true as
		/// soon as editing has started, without awaiting the returned task. False means every owner
		/// was canceled or the sequence was empty.
		/// </summary>
		internal bool AddLabelToAny([Fxfb] IEnumerable<zxZu> owners)
		{
			foreach (zxZu owner in owners)
			{
				gVLN args = new gVLN(this.GetEditContext(), owner, null);
				this.OnQueryLabelAdding(args);
				if (!args.QVLH())
				{
					tVZu helper = PxaH.TxaJ<tVZu>(owner);
					if (helper != null)
					{
						helper.S07T(args);
					}
				}
				if (!args.QVLH())
				{
					// Unhandled args go through AddLabel(owner), which repeats the adding queries.
					this.AddLabel(owner);
					return true;
				}
				if (args.JVL6())
				{
					continue;
				}
				this.AddLabel(args);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Makes two passes over the selection: first selected labels that pass EditablePredicate,
		/// then any editable item. In the second pass a query reply, the owner's first editable
		/// label or a new label decides. Returns true once one editor has started, false if every
		/// candidate was skipped.
		/// </summary>
		internal virtual bool EditSelection()
		{
			foreach (sxyv label in this.GetSelectedItems().Where(this.IsEditableLabel).Cast<sxyv>())
			{
				gVLN args = this.QueryLabelEditing(label.Owner, label, false);
				if (!args.QVLH() && label.Owner != null)
				{
					tVZu helper = PxaH.TxaJ<tVZu>(label.Owner);
					if (helper != null)
					{
						helper.z07p(args);
					}
				}
				if (args.QVLH() && args.JVL6())
				{
					continue;
				}
				// Unhandled args still hold the queried label from construction, so that label is
				// edited. A handled reply may swap in another label, or clear Label and move on to
				// the next one.
				if (args.Label != null)
				{
					this.EditLabel(args.Label);
					return true;
				}
			}
			foreach (GxZi item in this.GetSelectedItems().Where(this.IsEditableItem))
			{
				// Owner is null when item is not a zxZu; OnQueryLabelEditing is then skipped, but
				// the tVZu step still runs with the item.
				gVLN args = new gVLN(this.GetEditContext(), item as zxZu, null);
				if (args.Owner != null)
				{
					this.OnQueryLabelEditing(args);
				}
				if (!args.QVLH())
				{
					tVZu helper = PxaH.TxaJ<tVZu>(item);
					if (helper != null)
					{
						helper.z07p(args);
					}
				}
				if (args.QVLH())
				{
					if (args.JVL6())
					{
						continue;
					}
					if (args.Label != null)
					{
						this.EditLabel(args.Label);
						return true;
					}
					// A handled reply without a Label turns into adding a label to the whole
					// selection, not only this item, and that result is returned even when false.
					return this.AddLabelToSelection();
				}
				zxZu owner = item as zxZu;
				if (owner == null || !this.EditablePredicate(item))
				{
					continue;
				}
				foreach (sxyv label in owner.Labels)
				{
					if (!this.EditablePredicate(label))
					{
						continue;
					}
					// Labels are queried one at a time and the first that is not canceled is
					// edited; EditLabel then queries it again.
					gVLN labelArgs = this.QueryLabelEditing(null, label, false);
					if (labelArgs.QVLH() && labelArgs.JVL6())
					{
						continue;
					}
					this.EditLabel(label);
					return true;
				}
				// An owner with no editable, non-canceled label gets a new one instead, if adding is allowed.
				if (!this.CanAddLabelTo(item))
				{
					continue;
				}
				this.AddLabel(owner);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds args for owner and label and lets OnQueryLabelEditing fill them in, then, if
		/// still unhandled, the tVZu for the owner (queryOwner) or for the label. With owner null
		/// it uses label.Owner, so label must not be null in that case.
		/// </summary>
		private gVLN QueryLabelEditing(zxZu owner, sxyv label, bool queryOwner)
		{
			if (owner == null)
			{
				owner = label.Owner;
			}
			gVLN args = new gVLN(this.GetEditContext(), owner, label);
			this.OnQueryLabelEditing(args);
			if (!args.QVLH())
			{
				VxaX lookup;
				if (queryOwner)
				{
					lookup = owner;
				}
				else
				{
					lookup = label;
				}
				tVZu helper = PxaH.TxaJ<tVZu>(lookup);
				if (helper != null)
				{
					helper.z07p(args);
				}
			}
			return args;
		}

		protected LabelEditingSupport()
		{
		}

		private bool CanAddLabelTo(GxZi item)
		{
			// The && order keeps AddLabelPredicate from seeing items that are not zxZu.
			return item is zxZu && this.AddLabelPredicate(item);
		}

		private bool IsEditableLabel(GxZi item)
		{
			// EditablePredicate sees every selected item, whether it is a label or not.
			return this.EditablePredicate(item) && item is sxyv;
		}

		private bool IsEditableItem(GxZi item)
		{
			return this.EditablePredicate(item);
		}

		/// <summary>
		/// Completes the task of an EditOwnerLabel call that edits a label named by the reply.
		/// </summary>
		private sealed class EditOwnerLabelClosure
		{
			public LabelEditingSupport support;
			public gVLN args;
			public TaskSource<sxyv> completion;

			internal void OnFinished(object sender, EventArgs e)
			{
				string text = ((TextEditorInputMode)sender).TextBox.Text;
				// The text goes through SetLabelText, and the task yields args.Label, the label
				// that was being edited.
				this.support.SetLabelText(this.args.Label, text);
				this.completion.SetResult(this.args.Label);
			}

			internal void OnCanceled(object sender, EventArgs e)
			{
				this.completion.SetResult(null);
			}
		}

		/// <summary>
		/// Holds the choices fixed when AddLabel started, so the label can be created with them
		/// after the editor closes.
		/// </summary>
		private sealed class AddLabelClosure
		{
			public LabelEditingSupport support;
			public YxkF label;
			public zxZu owner;
			public SizeD? preferredSize;
			public Tx8L layoutParameter;
			public WxZ6 style;
			public object tag;
			public TaskSource<sxyv> completion;

			internal void OnFinished(object sender, EventArgs e)
			{
				string text = ((TextEditorInputMode)sender).TextBox.Text;
				YVZI validateArgs = new YVZI(this.support.GetEditContext(), this.label, text);
				this.support.OnValidateLabelText(validateArgs);
				// Validation may finish later. OnValidated runs through TaskSource.Then on the
				// current synchronization context, and a canceled or faulted validation reaches it
				// as null text, so the task then yields null.
				TaskSource<bool>.Then<string, bool>(validateArgs.xVZi(), new Func<string, bool>(this.OnValidated));
			}

			internal bool OnValidated(string text)
			{
				if (text != null)
				{
					sxyv created = this.support.CreateLabel(this.owner, text, this.preferredSize, this.layoutParameter, this.style, this.tag);
					// CreateLabel may return null; OnLabelAdded is then not raised, but the task
					// still completes, with null.
					if (created != null)
					{
						this.support.OnLabelAdded(new ExXQ(created, this.owner));
					}
					this.completion.SetResult(created);
					// The bool only fits the Func<string, bool> passed to Then; its value is not
					// read in this class.
					return true;
				}
				this.completion.SetResult(null);
				return true;
			}

			internal void OnCanceled(object sender, EventArgs e)
			{
				this.completion.SetResult(null);
			}
		}

		/// <summary>
		/// Completes the task returned by EditLabel: the label after SetLabelText on finish, null
		/// on cancel.
		/// </summary>
		private sealed class EditLabelClosure
		{
			public LabelEditingSupport support;
			public sxyv label;
			public TaskSource<sxyv> completion;

			internal void OnFinished(object sender, EventArgs e)
			{
				string text = ((TextEditorInputMode)sender).TextBox.Text;
				this.support.SetLabelText(this.label, text);
				this.completion.SetResult(this.label);
			}

			internal void OnCanceled(object sender, EventArgs e)
			{
				this.completion.SetResult(null);
			}
		}

		/// <summary>
		/// Per-session link between the editor's KVZF events and the EventHandler&lt;EventArgs&gt;
		/// callbacks given to one StartEditing call; either callback may be null.
		/// </summary>
		private sealed class EditorHandlers
		{
			public EventHandler<KVZF> finishedListener;
			public EventHandler<KVZF> canceledListener;
			public EventHandler<KVZF> startedListener;
			public EventHandler<EventArgs> finishedHandler;
			public LabelEditingSupport support;
			public sxyv label;
			public EventHandler<EventArgs> canceledHandler;

			internal void OnEditingFinished(object sender, KVZF e)
			{
				TextEditorInputMode mode = (TextEditorInputMode)sender;
				// Finish and cancel both pass back all three stored delegates, including the
				// started one, as the same instances StartEditing handed out.
				mode.SVZ3(this.finishedListener);
				mode.hVZS(this.canceledListener);
				mode.kVZM(this.startedListener);
				if (this.finishedHandler != null)
				{
					this.finishedHandler(sender, e);
				}
			}

			internal void OnEditingCanceled(object sender, KVZF e)
			{
				TextEditorInputMode mode = (TextEditorInputMode)sender;
				mode.SVZ3(this.finishedListener);
				mode.hVZS(this.canceledListener);
				mode.kVZM(this.startedListener);
				// OnLabelTextEditingCanceled runs before the caller's canceled handler completes
				// its task.
				this.support.OnLabelTextEditingCanceled(this.label);
				if (this.canceledHandler != null)
				{
					this.canceledHandler(sender, e);
				}
			}

			internal void OnEditingStarted(object sender, KVZF e)
			{
				this.support.OnLabelTextEditingStarted(this.label);
			}
		}
	}
}
