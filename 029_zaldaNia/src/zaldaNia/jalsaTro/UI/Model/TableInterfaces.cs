/*
 * Declares table contracts: a provider of visual creators per role, a selection of stripes split
 * into rows and columns with flags that allow mixed or cross-table selection, and flags naming the
 * parts of a stripe.
 */
using System;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Model.Selection;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface ITableVisualCreatorProvider
	{
		/// <summary>
		/// The VisualRole argument selects which visual the provider returns for the table node.
		/// </summary>
		IVisualCreator GetVisualCreator(IInputModeContext context, INode tableNode, VisualRole type);
	}
	public interface ITableSelection : ISelectionModel<IStripe>
	{
		[NotNull]
		ISelectionModel<IRow> SelectedRows
		{
			get;
		}
		[NotNull]
		ISelectionModel<IColumn> SelectedColumns
		{
			get;
		}
		bool MixedSelectionAllowed
		{
			get;
			set;
		}
		bool CrossTableSelectionAllowed
		{
			get;
			set;
		}
		[NotNull]
		ICompositeSelectionModel<IStripe> SelectedStripes
		{
			get;
		}
	}
	[Flags]
	public enum StripeSubregionTypes
	{
		None = 0x0,
		Stripe = 0x1,
		LeadingHeader = 0x2,
		TrailingHeader = 0x4,
		/// <summary>
		/// Header is 0x2 ^ 0x4 = 0x6, the same as a bitwise OR because the two bits do not overlap.
		/// </summary>
		Header = LeadingHeader ^ TrailingHeader,
		NearBorder = 0x8,
		FarBorder = 0x10,
		/// <summary>
		/// All sets every one of the five single bits, 0x1F.
		/// </summary>
		All = 0x1F
	}
	public enum VisualRole
	{
		Selection,
		DragSource,
		DropTarget,
		Resize
	}
}
