/*
 * Holds the fixed settings of one highlighter and moves them between processes with the static
 * Read and Write delegates. The settings are a registry key, an effect kind, light and dark theme
 * colors, an effect color, an error stripe kind, a font style, an optional attribute id and an
 * optional message. Write sends the eleven fields in a fixed order, and Read takes them back in
 * exactly that order before rebuilding the object through the constructor. Print lays out the same
 * fields as an indented name = value block, and ToString reuses Print. Init and Identify are empty
 * because the object has no bindable children.
 */
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// <p>Describes one dynamically registered highlighter</p>
	/// </summary>
	public class HighlighterDescription : JetBrains.Platform.RdFramework.Base.RdBindableBase
	{
		/// <summary>
		/// Stores each argument as given. The five colors and the two strings may be null, while
		/// the key, the two enum kinds and the font style always carry a value.
		/// </summary>
		public HighlighterDescription (int registryKey, JetBrains.Rider.Model.HighlighterEffectType effectType, [JetBrains.Annotations.CanBeNull]int?  lightForegroundColor, [JetBrains.Annotations.CanBeNull]int?  lightBackgroundColor, [JetBrains.Annotations.CanBeNull]int?  darkForegroundColor, [JetBrains.Annotations.CanBeNull]int?  darkBackgroundColor, [JetBrains.Annotations.CanBeNull]int?  effectColor, JetBrains.Rider.Model.ErrorStripeKind errorStripeAttributesKind, int fontStyle, [JetBrains.Annotations.CanBeNull]string attributeId, [JetBrains.Annotations.CanBeNull]string message)
		{
			RegistryKey = registryKey;
			EffectType = effectType;
			LightForegroundColor = lightForegroundColor;
			LightBackgroundColor = lightBackgroundColor;
			DarkForegroundColor = darkForegroundColor;
			DarkBackgroundColor = darkBackgroundColor;
			EffectColor = effectColor;
			ErrorStripeAttributesKind = errorStripeAttributesKind;
			FontStyle = fontStyle;
			AttributeId = attributeId;
			Message = message;
		}

		/// <summary>
		/// Every property has a private setter and is set only in the constructor, so an instance
		/// does not change once built; Read makes a new instance rather than updating one.
		/// </summary>
		public int RegistryKey { get; private set; }
	
		public JetBrains.Rider.Model.HighlighterEffectType EffectType { get; private set; }
		/// <summary>
		/// Colors are nullable ints, and ReadIntNullable and WriteIntNullable wrap the plain int
		/// serializers so that a null color can go through the stream.
		/// </summary>
		[JetBrains.Annotations.CanBeNull]
		public int?  LightForegroundColor { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public int?  LightBackgroundColor { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public int?  DarkForegroundColor { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public int?  DarkBackgroundColor { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public int?  EffectColor { get; private set; }
	
		public JetBrains.Rider.Model.ErrorStripeKind ErrorStripeAttributesKind { get; private set; }
	
		/// <summary>
		/// A plain int that is stored, printed and serialized as is, with no check or translation
		/// in this class.
		/// </summary>
		public int FontStyle { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public string AttributeId { get; private set; }
		[JetBrains.Annotations.CanBeNull]
		public string Message { get; private set; }
		//custom init
		protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
		{
		}
		//custom identify
		public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) { }
		//custom print
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			// Fields are printed in the same order Write sends them, each on its own line as name
			// = value.
			printer.Println("HighlighterDescription (");
			// Disposing the cookie at the end of the using block ends the indentation, so the
			// closing parenthesis lines up with the header.
			using (printer.IndentCookie()) {
				printer.Print("registryKey = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(RegistryKey, printer);printer.Println();
				printer.Print("effectType = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(EffectType, printer);printer.Println();
				printer.Print("lightForegroundColor = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(LightForegroundColor, printer);printer.Println();
				printer.Print("lightBackgroundColor = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(LightBackgroundColor, printer);printer.Println();
				printer.Print("darkForegroundColor = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(DarkForegroundColor, printer);printer.Println();
				printer.Print("darkBackgroundColor = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(DarkBackgroundColor, printer);printer.Println();
				printer.Print("effectColor = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(EffectColor, printer);printer.Println();
				printer.Print("errorStripeAttributesKind = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(ErrorStripeAttributesKind, printer);printer.Println();
				printer.Print("fontStyle = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(FontStyle, printer);printer.Println();
				printer.Print("attributeId = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(AttributeId, printer);printer.Println();
				printer.Print("message = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Message, printer);printer.Println();
			}
			printer.Print(")");
		}
		//toString
		public override string ToString()
		{
			// Reuses Print so the text form always lists the same fields as the multi-line form.
			var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
			Print(printer);
			return printer.ToString();
		}
		//static type info
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<int?>  ReadIntNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt);
		/// <summary>
		/// Together with ReadIntNullable above, this wrapper lets Read accept a null for the
		/// optional colors and strings.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<string> ReadStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
	
		/// <summary>
		/// Reads the fields in the exact order Write emits them. If a field is added, removed or
		/// moved in one delegate but not the other, every later field is read from the wrong
		/// position.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.HighlighterDescription> Read = (ctx, reader) =>
		{
			int _registryKey = reader.ReadInt();
			// The int is cast with no range check, so a number with no matching member still gives
			// a value of the enum type.
			var _effectType = (JetBrains.Rider.Model.HighlighterEffectType)reader.ReadInt();
			int? _lightForegroundColor = ReadIntNullable(ctx, reader);
			int? _lightBackgroundColor = ReadIntNullable(ctx, reader);
			int? _darkForegroundColor = ReadIntNullable(ctx, reader);
			int? _darkBackgroundColor = ReadIntNullable(ctx, reader);
			int? _effectColor = ReadIntNullable(ctx, reader);
			var _errorStripeAttributesKind = (JetBrains.Rider.Model.ErrorStripeKind)reader.ReadInt();
			int _fontStyle = reader.ReadInt();
			string _attributeId = ReadStringNullable(ctx, reader);
			string _message = ReadStringNullable(ctx, reader);
			// Builds a fresh object through the public constructor, so the deserialized value
			// obeys the same rules as a locally created one.
			return new HighlighterDescription(_registryKey, _effectType, _lightForegroundColor, _lightBackgroundColor, _darkForegroundColor, _darkBackgroundColor, _effectColor, _errorStripeAttributesKind, _fontStyle, _attributeId, _message);
		};
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<int?>  WriteIntNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableStruct(JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<string> WriteStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
	
		/// <summary>
		/// Mirror of Read: the key, the effect kind, five nullable colors, the stripe kind, the
		/// font style and two nullable strings, in that order.
		/// </summary>
		public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.HighlighterDescription> Write = (ctx, writer, value) =>
		{
			writer.Write(value.RegistryKey);
			// Enums go on the stream as their int values, which Read casts back.
			writer.Write((int)value.EffectType);
			WriteIntNullable(ctx, writer, value.LightForegroundColor);
			WriteIntNullable(ctx, writer, value.LightBackgroundColor);
			WriteIntNullable(ctx, writer, value.DarkForegroundColor);
			WriteIntNullable(ctx, writer, value.DarkBackgroundColor);
			WriteIntNullable(ctx, writer, value.EffectColor);
			writer.Write((int)value.ErrorStripeAttributesKind);
			writer.Write(value.FontStyle);
			WriteStringNullable(ctx, writer, value.AttributeId);
			WriteStringNullable(ctx, writer, value.Message);
		};
	}
}
