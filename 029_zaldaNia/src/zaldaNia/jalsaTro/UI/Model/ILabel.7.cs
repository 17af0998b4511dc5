/*
 * Declares labels and how they are edited and created. ILabelContainer edits labels on its owner,
 * ILabel is the read-only view, ILabelTemplate produces styles and model parameters for new
 * labels, and ILabelDescriptorResolver maps a label and parameter to a descriptor. Two delegates
 * report text and preferred-size changes with the old value.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface ILabelContainer
	{
		/// <summary>
		/// Parameter, style and text must be non-null and only the tag may be null; the returned
		/// label is annotated non-null.
		/// </summary>
		[NotNull]
		ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, [CanBeNull] object tag);
		void SetText([NotNull] ILabel label, [NotNull] string text);
		void SetLabelTag([NotNull] ILabel label, [CanBeNull] object newTag);
		void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
		/// <summary>
		/// Takes width and height as separate doubles, while AddLabel takes a SizeD.
		/// </summary>
		void SetPreferredSize([NotNull] ILabel label, double width, double height);
		void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);
		void RemoveLabel([NotNull] ILabel label);
		void ClearLabels();
	}
	public interface ILabel : IModelItem
	{
		[NotNull]
		IOrientedAnchor Layout
		{
			get;
		}
		[NotNull]
		ILabelStyle Style
		{
			get;
		}
		SizeD PreferredSize
		{
			get;
		}
		/// <summary>
		/// Owner carries no NotNull annotation, unlike the other members.
		/// </summary>
		ILabelOwner Owner
		{
			get;
		}
		[NotNull]
		string Text
		{
			get;
		}
		[NotNull]
		ILabelModelParameter LabelModelParameter
		{
			get;
		}
	}
	public delegate void LabelTextChangedHandler(ILabel label, string oldText);
	public delegate void LabelSizeChangedHandler(ILabel label, SizeD oldPreferredSize);
	public interface ILabelDescriptorResolver
	{
		/// <summary>
		/// May return null when no descriptor applies to the label and parameter.
		/// </summary>
		[CanBeNull]
		ILabelCandidateDescriptor GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
	}
	public interface ILabelTemplate
	{
		[NotNull]
		ILabelStyle Style
		{
			get;
			set;
		}
		bool AutoAdjustPreferredSize
		{
			get;
			set;
		}
		bool ShareLabelModelParameterInstance
		{
			get;
			set;
		}
		bool ShareStyleInstance
		{
			get;
			set;
		}
		/// <summary>
		/// Takes the label owner, so the created style can depend on the owner.
		/// </summary>
		[NotNull]
		ILabelStyle CreateStyle([NotNull] ILabelOwner owner);
		[NotNull]
		ILabelModelParameter LabelModelParameter
		{
			get;
			set;
		}
		[NotNull]
		ILabelModelParameter CreateLabelModelParameter([NotNull] ILabelOwner owner);
	}
}
