/*
 * Routes the Undo and Redo application commands to an UndoEngine. OnCanExecute reports whether the
 * engine can act, and OnExecuted calls Undo or Redo. Those re-check the engine and then invalidate
 * commands so CanExecute is queried again.
 */
#pragma warning disable
using System.Windows.Input;
using zaldaNia.Graph;



namespace zaldaNia.Controls.Input
{
	internal class UndoCommandHandler : CommandHandlerBase
	{
		private UndoEngine undoEngine;

		public UndoCommandHandler()
		{
			AddCommand(ApplicationCommands.Undo);
			AddCommand(ApplicationCommands.Redo);
		}

		public override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (!IsEnabled())
			{
				// A disabled handler still marks the event handled, so the command reports
				// unavailable instead of routing further.
				e.CanExecute = false;
				e.Handled = true;
				return;
			}
			if (e.Command == ApplicationCommands.Undo)
			{
				e.CanExecute = UndoEngine != null && UndoEngine.CanUndo();
				e.Handled = true;
				return;
			}
			if (e.Command == ApplicationCommands.Redo)
			{
				e.CanExecute = UndoEngine != null && UndoEngine.CanRedo();
				e.Handled = true;
			}
		}

		public override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (!IsEnabled())
			{
				e.Handled = true;
				return;
			}
			if (e.Command == ApplicationCommands.Undo)
			{
				if (IsEnabled())
				{
					Undo();
					e.Handled = true;
				}
				return;
			}
			if (e.Command == ApplicationCommands.Redo && IsEnabled())
			{
				Redo();
				e.Handled = true;
			}
		}

		public virtual void Undo()
		{
			var engine = UndoEngine;
			if (engine != null && engine.CanUndo())
			{
				engine.Undo();
				InvalidateCommands();
			}
		}

		public virtual void Redo()
		{
			var engine = UndoEngine;
			if (engine != null && engine.CanRedo())
			{
				engine.Redo();
				InvalidateCommands();
			}
		}

		public virtual UndoEngine UndoEngine
		{
			// An engine set explicitly takes precedence; otherwise it is looked up on every read,
			// and a null result disables both commands.
			get { return undoEngine ?? LookupExtensions.Lookup<UndoEngine>(GetLookupContext()); }
			set { undoEngine = value; }
		}
	}
}
