namespace zaldaNia.jalsaTro.UI.Input
{
	using zaldaNia.Canvas.Input;
	using zaldaNia.jalsaTro.UI.Drawing;
	using zaldaNia.jalsaTro.UI.Model;

	/// <summary>Default implementation of an <see cref="ILabelEditor"/> used by the 
	/// <see cref="TextEditorInputMode"/>.</summary>
	public class LabelCreationMode : ILabelEditor
	{
		/// <summary>
		/// May be null; label lookup and default selection both handle that case.
		/// </summary>
		private ILabelOwner owner;

		private IGraph graph;


		/// <summary>Creates a new instance of <see cref="LabelCreationMode"/>
		/// without <see cref="Owner"/> or <see cref="Graph"/>.</summary>
		public LabelCreationMode()
		{
		}


		/// <summary>
		/// Creates a new instance of <see cref="LabelCreationMode"/> with the
		/// given <see cref="ILabelOwner"/> as <see cref="Owner"/>.
		/// </summary>
		/// <param name="owner">The label owner.</param>
		public LabelCreationMode(ILabelOwner owner)
		{
			this.owner = owner;
		}


		/// <summary>
		/// Gets or sets the <see cref="ILabelOwner"/> for which to edit labels.
		/// </summary>
		public ILabelOwner Owner
		{
			get { return owner; }
			set { owner = value; }
		}


		/// <summary>
		/// Gets or sets the graph that contains the label owner.
		/// </summary>
		public IGraph Graph
		{
			get { return graph; }
			set { graph = value; }
		}


		/// <summary>
		/// If <see cref="Owner"/> is not <code>null</code>, gets the first label or creates a new one.
		/// Otherwise a new label is created using the <paramref name="inputModeContext"/>.
		/// </summary>
		/// <returns><code>true</code></returns>
		public virtual bool TryGetLabel(IInputModeContext inputModeContext, out ILabel label)
		{
			// An owner with several labels always yields index 0; a null owner or an empty label
			// list yields a new, unattached label instead of failing.
			label = owner != null && owner.Labels.Count > 0
				? owner.Labels[0]
				: CreateLabel(inputModeContext);
			// Both paths produce a label, so this never reports failure.
			return true;
		}


		/// <summary>
		/// Always creates a new label instance using <see cref="CreateLabel"/>.
		/// </summary>
		/// <param name="inputModeContext">Context of the input mode.</param>
		/// <param name="label">The created label.</param>
		/// <returns><code>true</code></returns>
		public virtual bool AddLabel(IInputModeContext inputModeContext, out ILabel label)
		{
			// Unlike TryGetLabel, existing labels are ignored, so repeated calls create separate
			// labels.
			label = CreateLabel(inputModeContext);
			return true;
		}

		/// <summary>
		/// Callback for the given <see cref="ILabel"/>. 
		/// </summary>
		/// <param name="context">Context of the input mode.</param>
		/// <param name="mode">The <see cref="TextEditorInputMode"/> that edits the label.</param>
		/// <param name="label">The generated label.</param>
		/// <remarks>This implementation does not perform any actions.</remarks>
		public virtual void ConfigureTextEditor(IInputModeContext context, TextEditorInputMode mode, ILabel label)
		{
		}

		/// <summary>
		/// Creates a default label owned by <see cref="Owner"/>.
		/// </summary>
		/// <param name="inputModeContext">The current <see cref="IInputModeContext"/>.</param>
		/// <returns>The new label.</returns>
		protected virtual ILabel CreateLabel(IInputModeContext inputModeContext)
		{
			ILabelModelParameter lmp = CreateLabelModel(inputModeContext);
			// The label starts with empty text and is not added to the owner's label collection
			// here.
			TextLabel result = new TextLabel(lmp, string.Empty)
				            		{
				            			Style = CreateLabelStyle(inputModeContext),
				            			Owner = this.owner
				            		};
			// The default override returns null, so new labels get SizeD.Empty unless a subclass
			// supplies a size.
			zaldaNia.Canvas.Geometry.Structs.SizeD? size = GetPreferredSize(inputModeContext, result);
			if (size.HasValue)
				result.PreferredSize = size.Value;
            else
                result.PreferredSize = zaldaNia.Canvas.Geometry.Structs.SizeD.Empty;

			return result;
		}

		/// <summary>
		/// Gets a preferred label size for the given inputModeContext and label.
		/// </summary>
		/// <param name="inputModeContext">The <see cref="IInputModeContext"/>.</param>
		/// <param name="label">The <see cref="ILabel"/>.</param>
		/// <returns>The preferred size or <code>null</code>.</returns>
		protected virtual zaldaNia.Canvas.Geometry.Structs.SizeD? GetPreferredSize(IInputModeContext inputModeContext, ILabel label)
		{
			return null;
		}


		/// <summary>
		/// Returns a default label style from the current graph defaults.
		/// </summary>
		/// <param name="inputModeContext">The current <see cref="IInputModeContext"/>.</param>
		/// <returns>The style based on the current graph's defaults.</returns>
		protected virtual ILabelStyle CreateLabelStyle(IInputModeContext inputModeContext)
		{
			// A Graph set on this instance takes precedence; the context lookup is only a fallback
			// and may also yield null.
			IGraph graph = Graph;
			if (graph == null)
			{
				graph = inputModeContext.Lookup(typeof(IGraph)) as IGraph;
			}
			// The loop body always returns on its first pass, so this acts as a null check: a
			// missing graph falls through to the null result below.
			while (graph != null)
			{
				// Any owner that is not an INode, including a null Owner, takes the edge defaults.
				if (Owner is INode)
				{
					return graph.NodeDefaults.Labels.CreateLabelStyle(Owner);
				}
				else
				{
					return graph.EdgeDefaults.Labels.CreateLabelStyle(Owner);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns a label model parameter from the current graph label defaults.
		/// </summary>
		/// <param name="inputModeContext">The current <see cref="IInputModeContext"/>.</param>
		/// <returns>A valid label model parameter.</returns>
		protected virtual ILabelModelParameter CreateLabelModel(IInputModeContext inputModeContext)
		{
			IGraph graph = Graph;
			if (graph == null)
			{
				graph = inputModeContext.Lookup(typeof(IGraph)) as IGraph;
			}
			// As in CreateLabelStyle, the loop never repeats; without a graph the label is built
			// with a null parameter.
			while (graph != null)
			{
				if (Owner is INode)
				{
					return graph.NodeDefaults.Labels.CreateLabelModelParameter(Owner);
				}
				else
				{
					return graph.EdgeDefaults.Labels.CreateLabelModelParameter(Owner);
				}
			}

			return null;
		}
	}
}
