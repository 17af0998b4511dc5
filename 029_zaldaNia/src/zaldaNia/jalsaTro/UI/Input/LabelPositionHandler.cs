using System;
using System.Collections.Generic;
using System.Windows;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// An <see cref="IPositionHandle"/> that represents the location of a label
	/// and changes the associated <see cref="ILabelModelParameter"/>.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public class LabelPositionHandler : IPositionHandle, IPoint
	{
		/// <summary>
		/// The resource key for the <see cref="CandidateTemplate"/> property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ResourceKey CandidateTemplateKey =
			new System.Windows.ComponentResourceKey(typeof(LabelPositionHandler), "CandidateTemplateKey");

		/// <summary>
		/// The resource key for the <see cref="HighlightTemplate"/> property.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ResourceKey HighlightTemplateKey =
			new System.Windows.ComponentResourceKey(typeof(LabelPositionHandler), "HighlightTemplateKey");

		#region LabelCandidate class

		internal class LabelCandidate
		{
			internal ICanvasObject CanvasHandle;
			internal OrientedRectangle2 Bounds;
			internal ILabelModelParameter Parameter;
		}

		#endregion

		private readonly IGraph graph;
		private ILabel label;
		private readonly IList<LabelCandidate> candidatePositions;
		private LabelCandidate currentPosition;
		private ICanvasObjectGroup inputModeCanvasGroup;
		private CanvasControl canvasControl;
		private static DataTemplate defaultCandidateTemplate;
		private DataTemplate candidateTemplate;
		private bool candidateTemplateSet;
		private static DataTemplate defaultHighlightTemplate;
		private DataTemplate highlightTemplate;
		private bool highlightTemplateSet;
		private IInputModeContext context;
		private readonly ICanvasObjectGroupProvider<IInputMode> groupProvider = CanvasObjectGroupProviders.ForLastGroup<IInputMode>();
		private bool useFinder = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelPositionHandler"/> class.
		/// </summary>
		/// <param name="label">The label the location of which can be changed.</param>
		public LabelPositionHandler(ILabel label) : this(null, label)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelPositionHandler"/> class.
		/// </summary>
		/// <param name="graph">The graph the label belongs to.</param>
		/// <param name="label">The label the location of which can be changed.</param>
		public LabelPositionHandler(IGraph graph, ILabel label)
		{
			if (defaultCandidateTemplate == null)
			{
				defaultCandidateTemplate = Resources.GetResourceDictionary()["LabelPositionHandler.CandidateTemplate"] as DataTemplate;
			}

			if (defaultHighlightTemplate == null)
			{
				defaultHighlightTemplate = Resources.GetResourceDictionary()["LabelPositionHandler.HighlightTemplate"] as DataTemplate;
			}

			candidateTemplate = defaultCandidateTemplate;
			highlightTemplate = defaultHighlightTemplate;

			this.graph = graph;
			this.label = label;
			candidatePositions = new List<LabelCandidate>();
		}

		/// <summary>
		/// Gets or sets a data template for the candidate positions.
		/// </summary>
		/// <remarks>
		/// When this property is not set a default template from the resources is used
		/// which can be overridden by style sheets.
		/// </remarks>
		/// <seealso cref="CandidateTemplateKey"/>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public DataTemplate CandidateTemplate
		{
			get
			{
				return candidateTemplate;
			}
			set
			{
				candidateTemplate = value;
				candidateTemplateSet = true;
			}
		}

		/// <summary>
		/// Gets or sets a data template for the current position.
		/// </summary>
		/// <remarks>
		/// When this property is not set a default template from the resources is used
		/// which can be overridden by style sheets.
		/// </remarks>
		/// <seealso cref="HighlightTemplateKey"/>
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public DataTemplate HighlightTemplate
		{
			get
			{
				return highlightTemplate;
			}
			set
			{
				highlightTemplate = value;
				highlightTemplateSet = true;
			}
		}

		/// <summary>
		/// Gets the graph associated to the <see cref="Label"/>.
		/// </summary>
		protected IGraph Graph => graph ?? (context != null ? GraphExtensions.GetGraph(context) : null);

		/// <summary>
		/// Gets the label associated to this handle.
		/// </summary>
		protected ILabel Label => label;

		/// <summary>
		/// Gets or sets the <see cref="ICanvasObjectGroup"/> that is used to display the candidate positions as canvas objects.
		/// </summary>
		/// <remarks>
		/// When this property is not set, the last group that is provided for the parent input mode is used.
		/// </remarks>
		public virtual ICanvasObjectGroup InputModeCanvasGroup
		{
			get { return inputModeCanvasGroup; }
			set { inputModeCanvasGroup = value; }
		}

		double IPoint.X => label.Layout.GetCenter().X;

		double IPoint.Y => label.Layout.GetCenter().Y;

		#region IPositionHandle Members

		/// <summary>
		/// Absolutely moves the label to the specified location independent from the
		/// current mouse position.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This may be useful when <see cref="HandleMove(IInputModeContext,PointD,PointD)"/> is overridden to modify
		/// the label position warped by the given <paramref name="location"/>.
		/// </para>
		/// <para>
		/// After this method the current position is remembered as if the user has selected the position.
		/// </para>
		/// </remarks>
		/// <seealso cref="HandleMove(IInputModeContext,PointD,PointD)"/>
		public virtual void SetPosition(PointD location)
		{
			HandleMove(null, location);
			SetLabelParameter(label, currentPosition.Parameter);
		}

		/// <summary>
		/// Gets the point that provides access to the label position.
		/// </summary>
		/// <value>This instance.</value>
		public IPoint Location => this;

		/// <summary>
		/// Initializes a move operation.
		/// </summary>
		/// <param name="inputModeContext">The context for the move operation.</param>
		public virtual void InitializeDrag(IInputModeContext inputModeContext)
		{
			canvasControl = inputModeContext.CanvasControl;
			context = inputModeContext;
			var graph = Graph;
			candidatePositions.Clear();

			// if no group was set, use a default value
			var canvasGroup = InputModeCanvasGroup;

			if (canvasGroup == null)
			{
				canvasGroup = canvasControl != null ? groupProvider.GetCanvasObjectGroup(canvasControl, inputModeContext.ParentInputMode) : null;
			}

			var selectableItemFactory = CreateHandlePaintable(inputModeContext, false);
			var hightlightedSelectableItemFactory = CreateHandlePaintable(inputModeContext, true);

			foreach (var param in GetLabelParameters(graph, label))
			{
				LabelCandidate candidate = new LabelCandidate();
				OrientedRectangle2 rect = OrientedRectangle2.Create(param.Model.GetGeometry(param, label));
				candidate.Parameter = param;
				candidate.Bounds = rect;
				candidate.CanvasHandle = canvasControl != null && canvasGroup != null ? canvasControl.Add(rect, selectableItemFactory, canvasGroup) : null;
				candidatePositions.Add(candidate);
			}

			currentPosition = new LabelCandidate();
			currentPosition.Parameter = label.LabelModelParameter;
			currentPosition.Bounds = OrientedRectangle2.Create(label.Layout);

			currentPosition.CanvasHandle = canvasControl != null && canvasGroup != null ? canvasControl.Add(currentPosition.Bounds, hightlightedSelectableItemFactory, canvasGroup) : null;
		}

		/// <summary>
		/// Gets the positions the label could be at.
		/// </summary>
		/// <returns>A list of parameters of possible locations for the label.</returns>
		[NotNull]
		protected virtual IEnumerable<ILabelModelParameter> GetLabelParameters(IGraph graph,
																			   ILabel label)
		{
			ILabelModelParameterProvider parameterProvider =
				label.Lookup(typeof(ILabelModelParameterProvider)) as ILabelModelParameterProvider;
			return parameterProvider != null
					   ? parameterProvider.GetParameters(label, label.LabelModelParameter.Model)
					   : EmptyEnumerable<ILabelModelParameter>.Instance;
		}

		/// <summary>
		/// Creates a factory which is used to display the candidate positions or the current position.
		/// </summary>
		protected virtual ICanvasObjectDescriptor CreateHandlePaintable(IInputModeContext context,
																	  bool highlight)
		{
			if (!highlightTemplateSet)
			{
				HighlightTemplate = context.CanvasControl.TryGetResource(HighlightTemplateKey) as DataTemplate ?? defaultHighlightTemplate;
			}

			if (!candidateTemplateSet)
			{
				CandidateTemplate = context.CanvasControl.TryGetResource(CandidateTemplateKey) as DataTemplate ?? defaultCandidateTemplate;
			}
			OrientedRectangleSelectionPaintable paintable = new OrientedRectangleSelectionPaintable();
			return paintable.CreateVisualCreator(highlight ? HighlightTemplate : CandidateTemplate);
		}

		/// <summary>
		/// Updates the label's position to <paramref name="parameter"/>.
		/// </summary>
		/// <param name="label">The label to update.</param>
		/// <param name="parameter">The parameter to use.</param>
		protected virtual void SetLabelParameter(ILabel label, ILabelModelParameter parameter)
		{
			if (Graph != null)
			{
				Graph.SetLabelModelParameter(label, parameter);
			}
		}

		/// <summary>
		/// Handles notifications while a move operation is performed.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the label parameter has been changed,
		/// otherwise <b>false</b>.
		/// </returns>
		public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation,
									   PointD newLocation)
		{
			return HandleMove(inputModeContext, newLocation);
		}

		private bool HandleMove(IInputModeContext ctx, PointD newLocation)
		{
			LabelCandidate selectablePosition = null;
			if (ShouldUseFinder(ctx))
			{
				var parameterFactory = label.Lookup(typeof(ILabelParameterFactory)) as ILabelParameterFactory;

				if (parameterFactory != null)
				{
					SizeD size = label.PreferredSize;
					OrientedRectangle2 rect = new OrientedRectangle2(0, 0, size.Width, size.Height, label.Layout.UpX, label.Layout.UpY);
					rect.SetCenter(newLocation);
					ILabelModelParameter param = parameterFactory.CreateLabelParameter(label, label.LabelModelParameter.Model, rect);

					selectablePosition = new LabelCandidate();
					selectablePosition.Parameter = param;
					selectablePosition.Bounds = OrientedRectangle2.Create(label.LabelModelParameter.Model.GetGeometry(param, label));
				}
			}

			if (selectablePosition == null)
			{
				int index = -1;
				double min = double.MaxValue;
				int i = 0;
				foreach (LabelCandidate p in candidatePositions)
				{
					double distance = GetSquaredDistance(p.Bounds, newLocation);
					if (distance < min)
					{
						min = distance;
						index = i;
					}
					++i;
				}
				if (index >= 0)
				{
					selectablePosition = candidatePositions[index];
				}
			}

			if (selectablePosition != null
				&& selectablePosition.Parameter != currentPosition.Parameter)
			{
				currentPosition.Parameter = selectablePosition.Parameter;
				currentPosition.Bounds.Set(selectablePosition.Bounds);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the label parameter should be found by an <see cref="ILabelParameterFactory"/>
		/// for the current location instead of snapping to the nearest candidate.
		/// </summary>
		/// <param name="ctx">The context.</param>
		protected virtual bool ShouldUseFinder([CanBeNull] IInputModeContext ctx)
		{
			if (UseFinder)
			{
				if (candidatePositions.Count == 0)
				{
					return true;
				}
				return ctx?.CanvasControl != null && (ctx.CanvasControl.LastMouse2DEvent.ModifierState & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control;
			}
			return false;
		}

		/// <summary>
		/// Specifies whether an <see cref="ILabelParameterFactory"/> may be used to find a label position
		/// instead of snapping to the nearest candidate.
		/// </summary>
		public bool UseFinder
		{
			get { return useFinder; }
			set { useFinder = value; }
		}

		/// <summary>
		/// Calculates the squared distance of the specified rectangular label to the given point.
		/// </summary>
		/// <returns>The squared distance, reduced if the point lies inside the rectangle.</returns>
		protected virtual double GetSquaredDistance(IOrientedAnchor rectangle, PointD location)
		{
			PointD rcp = rectangle.GetCenter();
			if (rectangle.Contains(location, 0))
			{
				PointD diff = rcp - location;
				return diff.SquaredVectorLength * .01;
			}
			else
			{
				return (rcp - location).SquaredVectorLength;
			}
		}

		/// <summary>
		/// Notifies the implementor, that the move operation has been canceled.
		/// </summary>
		/// <param name="inputModeContext">The context for the move operation.</param>
		/// <param name="originalLocation">The original location of the corresponding <see cref="IPoint"/>.</param>
		public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
		{
			RemoveUI();
			label = null;
			canvasControl = null;
			context = null;
		}

		private void RemoveUI()
		{
			foreach (LabelCandidate p in candidatePositions)
			{
				if (p.CanvasHandle != null)
				{
					p.CanvasHandle.Remove();
				}
			}
			candidatePositions.Clear();
			if (currentPosition.CanvasHandle != null)
			{
				currentPosition.CanvasHandle.Remove();
			}
		}

		/// <summary>
		/// Notifies the implementor that the move operation has finished.
		/// </summary>
		public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
		{
			HandleMove(inputModeContext, newLocation);
			RemoveUI();
			SetLabelParameter(label, currentPosition.Parameter);
			label = null;
			canvasControl = null;
			context = null;
		}

		#endregion
	}
}
