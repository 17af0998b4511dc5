/*
 * Writes StripeDefaults as markup by copying its six properties, including Style, into a new
 * StripeDefaultsExtension.
 */
using System.Windows.Markup;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;

namespace zaldaNia.Markup
{
	/// <summary>
	/// Converts <see cref="StripeDefaults"/> instances to <see cref="StripeDefaultsExtension"/> markup extensions.
	/// </summary>
	internal class StripeDefaultsExtensionConverter : IMarkupExtensionConverter
	{
		public MarkupExtension Convert(IWriteContext context, object value)
		{
			// The cast throws InvalidCastException for any other type, so CanConvert, which
			// accepts only StripeDefaults, is the gate to call first.
			StripeDefaults defaults = (StripeDefaults)value;
			return new StripeDefaultsExtension
			{
				Insets = defaults.Insets,
				Size = defaults.Size,
				MinimumSize = defaults.MinimumSize,
				Labels = defaults.Labels,
				ShareStyleInstance = defaults.ShareStyleInstance,
				Style = defaults.Style
			};
		}

		public bool CanConvert(IWriteContext context, object value)
		{
			return value is StripeDefaults;
		}
	}
}
