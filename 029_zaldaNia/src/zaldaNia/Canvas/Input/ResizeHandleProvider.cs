using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas.Geometry;

namespace zaldaNia.Canvas.Input
{
	/// <summary>
	/// Base class for handle providers that allows to restrict the
	/// handle to valid values.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
		Justification = "Analysis counts this properties as two methods each")]
	public abstract class ResizeHandleProvider
		: IHandleProvider
	{
		/// <summary>
		/// Gets or sets the positions where this instance provides handles.
		/// </summary>
		public HandlePositions HandlePositions
		{
			get { return handlePositions; }
			set { handlePositions = value; }
		}
		private HandlePositions handlePositions;

		/// <summary>
		/// Gets or sets the minimum size for the reshape operation.
		/// </summary>
		/// <remarks>
		/// If there are multiple objects, then each one is considered individually.
		/// </remarks>
		public ISize MinimumSize
		{
			get { return minimumSize; }
			set { minimumSize = value; }
		}
		/// <summary>
		/// The defaults impose no restriction: an empty minimum size, an empty enclosed area and an
		/// unbound maximum size.
		/// </summary>
		private ISize minimumSize = ImmutableSize.Empty;

		/// <summary>
		/// Gets or sets the minimum enclosed area of the resulting object.
		/// </summary>
		public IRectangle MinimumEnclosedArea
		{
			get { return minimumEnclosedArea; }
			set { minimumEnclosedArea = value; }
		}
		private IRectangle minimumEnclosedArea = ImmutableRectangle.Empty;

		/// <summary>
		/// Gets or sets the maximum size for the reshape operation.
		/// </summary>
		/// <remarks>
		/// If there are multiple objects, then each one is considered individually.
		/// </remarks>
		public ISize MaximumSize
		{
			get { return maximumSize; }
			set { maximumSize = value; }
		}
		private ISize maximumSize = ImmutableSize.Unbound;

		/// <summary>
		/// Determines the HandleTypes that are allowed for the given input mode context.
		/// </summary>
		/// <param name="inputModeContext">The context.</param>
		/// <returns>The set of allowed handle types</returns>
		/// <remarks>
		/// This method returns <see cref="HandlePositions"/> by default.
		/// </remarks>
		public virtual HandlePositions GetHandlePositions(IInputModeContext inputModeContext)
		{
			// Subclasses can override this to vary the handles by context; the base version always
			// returns the configured HandlePositions.
			return HandlePositions;
		}

		/// <summary>
		/// Returns the handle for the given position.
		/// </summary>
		public abstract IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position);

		/// <summary>
		/// Returns a handle for each of the positions that <see cref="GetHandlePositions"/> sets,
		/// from north-west to south-east; a position without a handle is left out.
		/// </summary>
		public virtual ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
		{
			HandlePositions positions = GetHandlePositions(inputModeContext);
			List<IHandle> handles = new List<IHandle>();
			for (int bit = (int)HandlePositions.NorthWest; bit <= (int)HandlePositions.SouthEast; bit <<= 1)
			{
				if (((int)positions & bit) != 0)
				{
					IHandle handle = GetHandle(inputModeContext, (HandlePositions)bit);
					if (handle != null)
					{
						handles.Add(handle);
					}
				}
			}
			return handles;
		}
	}
}
