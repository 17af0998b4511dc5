/*
 * A table of rows and columns with outer insets, a layout, and labels on stripes. Stripes are
 * created, sized, restyled, reparented and removed here, and events for stripe and label creation,
 * change and removal are declared alongside.
 */
using System.ComponentModel;

namespace jhp8
{
	public interface ITable : ILookup
	{
		/// <summary>
		/// DefaultValue marks zero insets, converted from the string "0", as the default.
		/// </summary>
		[DefaultValue(typeof(zaldaNia.Geometry.InsetsD), "0")]
		zaldaNia.Geometry.InsetsD Insets { get; set; }

		[Lh03]
		rhbh Layout { get; }

		[Lh03]
		HhBW AddLabel([Lh03] ehCy owner, [Lh03] string text, [CanBeNull] JhF0 layoutParameter = null, [CanBeNull] xhEo style = null, [CanBeNull] zaldaNia.Geometry.SizeD? preferredSize = default(zaldaNia.Geometry.SizeD?), [CanBeNull] object tag = null);

		void SetLabelText([Lh03] HhBW label, [Lh03] string text);

		/// <summary>
		/// Remove is overloaded for labels here and for stripes below.
		/// </summary>
		void Remove([Lh03] HhBW label);

		void SetLabelPreferredSize([Lh03] HhBW label, zaldaNia.Geometry.SizeD preferredSize);

		void SetLabelLayoutParameter([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);

		void SetStyle([Lh03] HhBW label, [Lh03] xhEo style);

		event System.EventHandler<GhD1<HhBW>> LabelAdded;

		event System.EventHandler<ihDb> LabelRemoved;

		event System.EventHandler<GhD1<HhBW>> LabelChanged;

		/// <summary>
		/// Owner may be null; height, minimum height, insets, style, tag and index are all
		/// optional.
		/// </summary>
		[Lh03]
		zhsW CreateRow([CanBeNull] zhsW owner, [CanBeNull] double? height = default(double?), [CanBeNull] double? minHeight = default(double?), [CanBeNull] zaldaNia.Geometry.InsetsD? insets = default(zaldaNia.Geometry.InsetsD?), [CanBeNull] Vhe6 style = null, [CanBeNull] object tag = null, [CanBeNull] int? index = default(int?));

		[Lh03]
		ehCZ CreateColumn([CanBeNull] ehCZ owner, [CanBeNull] double? width = default(double?), [CanBeNull] double? minWidth = default(double?), [CanBeNull] zaldaNia.Geometry.InsetsD? insets = default(zaldaNia.Geometry.InsetsD?), [CanBeNull] Vhe6 style = null, [CanBeNull] object tag = null, [CanBeNull] int? index = default(int?));

		event System.EventHandler<GhD1<ehCy>> StripeCreated;

		event System.EventHandler<OhD6> StripeRemoved;

		/// <summary>
		/// Setters for a stripe's size, minimum size, insets and style.
		/// </summary>
		void SetSize([Lh03] ehCy stripe, double size);

		void SetMinimumSize([Lh03] ehCy stripe, double minimumSize);

		void SetInsets([Lh03] ehCy stripe, zaldaNia.Geometry.InsetsD insets);

		void SetStyle([Lh03] ehCy stripe, [Lh03] Vhe6 style);

		event System.EventHandler<OhD6> StripeChanged;

		/// <summary>
		/// SetParent moves a row under another row, or a column under another column, at an
		/// optional index.
		/// </summary>
		void SetParent([Lh03] zhsW owner, [Lh03] zhsW row, [CanBeNull] int? index = default(int?));

		void SetParent([Lh03] ehCZ owner, [Lh03] ehCZ column, [CanBeNull] int? index = default(int?));

		void Remove([Lh03] ehCy stripe);
	}
}
