using System.Windows.Media;
namespace zaldaNia.Controls
{
	/// <summary>
	/// This class contains a set of predefined pens with different colors.
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
	public static class Pens
	{
		/// <summary>
		/// Builds one shared pen from a named brush, with a stroke width of 1.0 device-independent
		/// unit. A unit is 1/96 inch, so at 96 DPI it covers one device pixel and at 150% display
		/// scaling it covers 1.5 pixels. The result is frozen, so it cannot be changed after
		/// creation. Setting Thickness, Brush, DashStyle, LineJoin or the caps on any pen returned
		/// from this class throws InvalidOperationException. A caller who needs a wider, dashed or
		/// otherwise altered stroke must call Clone() and change the copy. Because the pen never
		/// changes, WPF does not attach change notification to it, and any thread may read it and
		/// draw with it. That lets the rendering code share one instance across every control and
		/// every frame instead of creating a pen per draw call. A brush passed in here must not be
		/// null, since the first statement dereferences it.
		/// </summary>
		private static Pen CreateFrozenPen(Brush brush)
		{
			// The brush is frozen before it goes into the pen. A pen can only freeze when every
			// sub-object it holds can freeze too, so an unfrozen brush that cannot freeze would
			// make the next step fail. The brushes from the Brushes class are already frozen, and
			// for them GetAsFrozen hands back the same instance rather than a copy. For any other
			// brush, GetAsFrozen returns a frozen copy and leaves the caller's brush untouched and
			// still editable. The cast is needed because GetAsFrozen is declared to return
			// Freezable rather than Brush. The literal 1.0 is the only width this class ever
			// produces. Changing it here changes every pen below at once, because each field is
			// built through this method.
			Pen pen = new Pen((Brush)brush.GetAsFrozen(), 1.0);
			// GetAsFrozen is used rather than Freeze so that a new, unshared pen is never left
			// editable halfway through. It also returns a Pen, so the as-cast yields the frozen
			// pen itself. A 1-unit stroke drawn on a whole-number coordinate straddles two device
			// pixels, half on each side. It therefore shows as a soft two-pixel line unless the
			// drawing code snaps to pixels or offsets the coordinate by 0.5.
			return pen.GetAsFrozen() as Pen;
		}

		/// <summary>
		/// Get the AliceBlue Pen (255, 240, 248, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen AliceBlue => aliceBlue;

		/// <summary>
		/// Each static readonly field below is filled in once, during the type initializer of this
		/// static class, in the order the fields appear. Every field calls only CreateFrozenPen and
		/// a Brushes member, and none reads another field of this class. Reordering or inserting
		/// entries therefore cannot expose a null pen to another initializer. If any single
		/// creation threw during that initializer, the whole class would fail with
		/// TypeInitializationException, and every property here would keep throwing for the rest of
		/// the process. The public properties only read these fields, so every call to a property
		/// returns the same instance. Callers may compare pens by reference, or cache them, and get
		/// stable results.
		/// </summary>
		private static readonly Pen aliceBlue = CreateFrozenPen(Brushes.AliceBlue);

		/// <summary>
		/// Get the AntiqueWhite Pen (255, 250, 235, 215).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen AntiqueWhite => antiqueWhite;

		private static readonly Pen antiqueWhite = CreateFrozenPen(Brushes.AntiqueWhite);

		/// <summary>
		/// Get the Aqua Pen (255, 0, 255, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Aqua => aqua;

		/// <summary>
		/// Aqua has the same ARGB value as Cyan (255, 0, 255, 255), but the two are separate pen
		/// objects. They draw identically, yet a reference comparison between Pens.Aqua and
		/// Pens.Cyan is false. Code that checks a pen by reference to see which colour it is must
		/// therefore treat both names as distinct.
		/// </summary>
		private static readonly Pen aqua = CreateFrozenPen(Brushes.Aqua);

		/// <summary>
		/// Get the Aquamarine Pen (255, 127, 255, 212).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Aquamarine => aquamarine;

		private static readonly Pen aquamarine = CreateFrozenPen(Brushes.Aquamarine);

		/// <summary>
		/// Get the Azure Pen (255, 240, 255, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Azure => azure;

		private static readonly Pen azure = CreateFrozenPen(Brushes.Azure);

		/// <summary>
		/// Get the Beige Pen (255, 245, 245, 220).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Beige => beige;

		private static readonly Pen beige = CreateFrozenPen(Brushes.Beige);

		/// <summary>
		/// Get the Bisque Pen (255, 255, 228, 196).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Bisque => bisque;

		private static readonly Pen bisque = CreateFrozenPen(Brushes.Bisque);

		/// <summary>
		/// Get the Black Pen (255, 0, 0, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Black => black;

		/// <summary>
		/// Black is 0 on each colour channel at full alpha. Like every pen here, its stroke is one
		/// unit wide and cannot be changed on this shared instance.
		/// </summary>
		private static readonly Pen black = CreateFrozenPen(Brushes.Black);

		/// <summary>
		/// Get the BlanchedAlmond Pen (255, 255, 235, 205).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen BlanchedAlmond => blanchedAlmond;

		private static readonly Pen blanchedAlmond = CreateFrozenPen(Brushes.BlanchedAlmond);

		/// <summary>
		/// Get the Blue Pen (255, 0, 0, 255).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Blue => blue;

		/// <summary>
		/// Blue is (0, 0, 255) at full alpha. The darker blues, from lightest to darkest, are
		/// MediumBlue at 205, DarkBlue at 139 and Navy at 128 on the blue channel.
		/// </summary>
		private static readonly Pen blue = CreateFrozenPen(Brushes.Blue);

		/// <summary>
		/// Get the BlueViolet Pen (255, 138, 43, 226).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen BlueViolet => blueViolet;

		private static readonly Pen blueViolet = CreateFrozenPen(Brushes.BlueViolet);

		/// <summary>
		/// Get the Brown Pen (255, 165, 42, 42).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Brown => brown;

		private static readonly Pen brown = CreateFrozenPen(Brushes.Brown);

		/// <summary>
		/// Get the BurlyWood Pen (255, 222, 184, 135).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen BurlyWood => burlyWood;

		private static readonly Pen burlyWood = CreateFrozenPen(Brushes.BurlyWood);

		/// <summary>
		/// Get the CadetBlue Pen (255, 95, 158, 160).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen CadetBlue => cadetBlue;

		private static readonly Pen cadetBlue = CreateFrozenPen(Brushes.CadetBlue);

		/// <summary>
		/// Get the Chartreuse Pen (255, 127, 255, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Chartreuse => chartreuse;

		private static readonly Pen chartreuse = CreateFrozenPen(Brushes.Chartreuse);

		/// <summary>
		/// Get the Chocolate Pen (255, 210, 105, 30).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Chocolate => chocolate;

		private static readonly Pen chocolate = CreateFrozenPen(Brushes.Chocolate);

		/// <summary>
		/// Get the Coral Pen (255, 255, 127, 80).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Coral => coral;

		private static readonly Pen coral = CreateFrozenPen(Brushes.Coral);

		/// <summary>
		/// Get the CornflowerBlue Pen (255, 100, 149, 237).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen CornflowerBlue => cornflowerBlue;

		private static readonly Pen cornflowerBlue = CreateFrozenPen(Brushes.CornflowerBlue);

		/// <summary>
		/// Get the Cornsilk Pen (255, 255, 248, 220).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Cornsilk => cornsilk;

		private static readonly Pen cornsilk = CreateFrozenPen(Brushes.Cornsilk);

		/// <summary>
		/// Get the Crimson Pen (255, 220, 20, 60).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Crimson => crimson;

		private static readonly Pen crimson = CreateFrozenPen(Brushes.Crimson);

		/// <summary>
		/// Get the Cyan Pen (255, 0, 255, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Cyan => cyan;

		/// <summary>
		/// The same ARGB value as Aqua (255, 0, 255, 255), built as a separate frozen instance.
		/// Both pens stroke identically.
		/// </summary>
		private static readonly Pen cyan = CreateFrozenPen(Brushes.Cyan);

		/// <summary>
		/// Get the DarkBlue Pen (255, 0, 0, 139).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkBlue => darkBlue;

		/// <summary>
		/// DarkBlue keeps only the blue channel, at 139. That makes it a step between MediumBlue at
		/// 205 and Navy at 128.
		/// </summary>
		private static readonly Pen darkBlue = CreateFrozenPen(Brushes.DarkBlue);

		/// <summary>
		/// Get the DarkCyan Pen (255, 0, 139, 139).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkCyan => darkCyan;

		/// <summary>
		/// DarkCyan is (0, 139, 139), slightly brighter than Teal at 128.
		/// </summary>
		private static readonly Pen darkCyan = CreateFrozenPen(Brushes.DarkCyan);

		/// <summary>
		/// Get the DarkGoldenrod Pen (255, 184, 134, 11).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkGoldenrod => darkGoldenrod;

		private static readonly Pen darkGoldenrod = CreateFrozenPen(Brushes.DarkGoldenrod);

		/// <summary>
		/// Get the DarkGray Pen (255, 169, 169, 169).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DarkGray => darkGray;

		/// <summary>
		/// DarkGray (169, 169, 169) is lighter than Gray (128, 128, 128), as the channel values in
		/// the summaries show. Picking a pen by the word "Dark" in its name does not give a darker
		/// line here. DimGray at 105 is the darker choice.
		/// </summary>
		private static readonly Pen darkGray = CreateFrozenPen(Brushes.DarkGray);

		/// <summary>
		/// Get the DarkGreen Pen (255, 0, 100, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkGreen => darkGreen;

		private static readonly Pen darkGreen = CreateFrozenPen(Brushes.DarkGreen);

		/// <summary>
		/// Get the DarkKhaki Pen (255, 189, 183, 107).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkKhaki => darkKhaki;

		private static readonly Pen darkKhaki = CreateFrozenPen(Brushes.DarkKhaki);

		/// <summary>
		/// Get the DarkMagenta Pen (255, 139, 0, 139).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkMagenta => darkMagenta;

		/// <summary>
		/// DarkMagenta is (139, 0, 139), slightly brighter than Purple at 128 on both channels.
		/// </summary>
		private static readonly Pen darkMagenta = CreateFrozenPen(Brushes.DarkMagenta);

		/// <summary>
		/// Get the DarkOliveGreen Pen (255, 85, 107, 47).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkOliveGreen => darkOliveGreen;

		private static readonly Pen darkOliveGreen = CreateFrozenPen(Brushes.DarkOliveGreen);

		/// <summary>
		/// Get the DarkOrange Pen (255, 255, 140, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkOrange => darkOrange;

		private static readonly Pen darkOrange = CreateFrozenPen(Brushes.DarkOrange);

		/// <summary>
		/// Get the DarkOrchid Pen (255, 153, 50, 204).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkOrchid => darkOrchid;

		private static readonly Pen darkOrchid = CreateFrozenPen(Brushes.DarkOrchid);

		/// <summary>
		/// Get the DarkRed Pen (255, 139, 0, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DarkRed => darkRed;

		/// <summary>
		/// DarkRed is red-only at 139, just above Maroon at 128.
		/// </summary>
		private static readonly Pen darkRed = CreateFrozenPen(Brushes.DarkRed);

		/// <summary>
		/// Get the DarkSalmon Pen (255, 233, 150, 122).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkSalmon => darkSalmon;

		private static readonly Pen darkSalmon = CreateFrozenPen(Brushes.DarkSalmon);

		/// <summary>
		/// Get the DarkSeaGreen Pen (255, 143, 188, 143).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkSeaGreen => darkSeaGreen;

		private static readonly Pen darkSeaGreen = CreateFrozenPen(Brushes.DarkSeaGreen);

		/// <summary>
		/// Get the DarkSlateBlue Pen (255, 72, 61, 139).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DarkSlateBlue => darkSlateBlue;

		private static readonly Pen darkSlateBlue = CreateFrozenPen(Brushes.DarkSlateBlue);

		/// <summary>
		/// Get the DarkSlateGray Pen (255, 47, 79, 79).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DarkSlateGray => darkSlateGray;

		private static readonly Pen darkSlateGray = CreateFrozenPen(Brushes.DarkSlateGray);

		/// <summary>
		/// Get the DarkTurquoise Pen (255, 0, 206, 209).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DarkTurquoise => darkTurquoise;

		private static readonly Pen darkTurquoise = CreateFrozenPen(Brushes.DarkTurquoise);

		/// <summary>
		/// Get the DarkViolet Pen (255, 148, 0, 211).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DarkViolet => darkViolet;

		private static readonly Pen darkViolet = CreateFrozenPen(Brushes.DarkViolet);

		/// <summary>
		/// Get the DeepPink Pen (255, 255, 20, 147).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DeepPink => deepPink;

		private static readonly Pen deepPink = CreateFrozenPen(Brushes.DeepPink);

		/// <summary>
		/// Get the DeepSkyBlue Pen (255, 0, 191, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DeepSkyBlue => deepSkyBlue;

		private static readonly Pen deepSkyBlue = CreateFrozenPen(Brushes.DeepSkyBlue);

		/// <summary>
		/// Get the DimGray Pen (255, 105, 105, 105).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen DimGray => dimGray;

		private static readonly Pen dimGray = CreateFrozenPen(Brushes.DimGray);

		/// <summary>
		/// Get the DodgerBlue Pen (255, 30, 144, 255).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen DodgerBlue => dodgerBlue;

		private static readonly Pen dodgerBlue = CreateFrozenPen(Brushes.DodgerBlue);

		/// <summary>
		/// Get the Firebrick Pen (255, 178, 34, 34).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Firebrick => firebrick;

		private static readonly Pen firebrick = CreateFrozenPen(Brushes.Firebrick);

		/// <summary>
		/// Get the FloralWhite Pen (255, 255, 250, 240).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen FloralWhite => floralWhite;

		private static readonly Pen floralWhite = CreateFrozenPen(Brushes.FloralWhite);

		/// <summary>
		/// Get the ForestGreen Pen (255, 34, 139, 34).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen ForestGreen => forestGreen;

		private static readonly Pen forestGreen = CreateFrozenPen(Brushes.ForestGreen);

		/// <summary>
		/// Get the Fuchsia Pen (255, 255, 0, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Fuchsia => fuchsia;

		/// <summary>
		/// Fuchsia has the same ARGB value as Magenta (255, 255, 0, 255). As with Aqua and Cyan,
		/// the two names give two separate objects with identical output.
		/// </summary>
		private static readonly Pen fuchsia = CreateFrozenPen(Brushes.Fuchsia);

		/// <summary>
		/// Get the Gainsboro Pen (255, 220, 220, 220).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Gainsboro => gainsboro;

		private static readonly Pen gainsboro = CreateFrozenPen(Brushes.Gainsboro);

		/// <summary>
		/// Get the GhostWhite Pen (255, 248, 248, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen GhostWhite => ghostWhite;

		/// <summary>
		/// GhostWhite (248, 248, 255) differs from White only by a faint blue tint.
		/// </summary>
		private static readonly Pen ghostWhite = CreateFrozenPen(Brushes.GhostWhite);

		/// <summary>
		/// Get the Gold Pen (255, 255, 215, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Gold => gold;

		private static readonly Pen gold = CreateFrozenPen(Brushes.Gold);

		/// <summary>
		/// Get the Goldenrod Pen (255, 218, 165, 32).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Goldenrod => goldenrod;

		private static readonly Pen goldenrod = CreateFrozenPen(Brushes.Goldenrod);

		/// <summary>
		/// Get the Gray Pen (255, 128, 128, 128).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Gray => gray;

		/// <summary>
		/// Gray is 128 on each channel, darker than DarkGray at 169 and lighter than DimGray at
		/// 105. From darkest to lightest, the greys run DimGray 105, Gray 128, DarkGray 169, Silver
		/// 192, LightGray 211, Gainsboro 220 and WhiteSmoke 245.
		/// </summary>
		private static readonly Pen gray = CreateFrozenPen(Brushes.Gray);

		/// <summary>
		/// Get the Green Pen (255, 0, 128, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Green => green;

		/// <summary>
		/// Green is (0, 128, 0), half the intensity of Lime (0, 255, 0). Code that wants the
		/// full-intensity green channel should use Lime rather than Green.
		/// </summary>
		private static readonly Pen green = CreateFrozenPen(Brushes.Green);

		/// <summary>
		/// Get the GreenYellow Pen (255, 173, 255, 47).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen GreenYellow => greenYellow;

		private static readonly Pen greenYellow = CreateFrozenPen(Brushes.GreenYellow);

		/// <summary>
		/// Get the Honeydew Pen (255, 240, 255, 240).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Honeydew => honeydew;

		private static readonly Pen honeydew = CreateFrozenPen(Brushes.Honeydew);

		/// <summary>
		/// Get the HotPink Pen (255, 255, 105, 180).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen HotPink => hotPink;

		private static readonly Pen hotPink = CreateFrozenPen(Brushes.HotPink);

		/// <summary>
		/// Get the IndianRed Pen (255, 205, 92, 92).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen IndianRed => indianRed;

		private static readonly Pen indianRed = CreateFrozenPen(Brushes.IndianRed);

		/// <summary>
		/// Get the Indigo Pen (255, 75, 0, 130).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Indigo => indigo;

		private static readonly Pen indigo = CreateFrozenPen(Brushes.Indigo);

		/// <summary>
		/// Get the Ivory Pen (255, 255, 255, 240).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Ivory => ivory;

		/// <summary>
		/// Ivory (255, 255, 240) differs from White only in the blue channel, by 15. On a white
		/// background it is barely visible.
		/// </summary>
		private static readonly Pen ivory = CreateFrozenPen(Brushes.Ivory);

		/// <summary>
		/// Get the Khaki Pen (255, 240, 230, 140).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Khaki => khaki;

		private static readonly Pen khaki = CreateFrozenPen(Brushes.Khaki);

		/// <summary>
		/// Get the Lavender Pen (255, 230, 230, 250).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Lavender => lavender;

		private static readonly Pen lavender = CreateFrozenPen(Brushes.Lavender);

		/// <summary>
		/// Get the LavenderBlush Pen (255, 255, 240, 245).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LavenderBlush => lavenderBlush;

		private static readonly Pen lavenderBlush = CreateFrozenPen(Brushes.LavenderBlush);

		/// <summary>
		/// Get the LawnGreen Pen (255, 124, 252, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LawnGreen => lawnGreen;

		private static readonly Pen lawnGreen = CreateFrozenPen(Brushes.LawnGreen);

		/// <summary>
		/// Get the LemonChiffon Pen (255, 255, 250, 205).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LemonChiffon => lemonChiffon;

		private static readonly Pen lemonChiffon = CreateFrozenPen(Brushes.LemonChiffon);

		/// <summary>
		/// Get the LightBlue Pen (255, 173, 216, 230).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightBlue => lightBlue;

		private static readonly Pen lightBlue = CreateFrozenPen(Brushes.LightBlue);

		/// <summary>
		/// Get the LightCoral Pen (255, 240, 128, 128).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LightCoral => lightCoral;

		private static readonly Pen lightCoral = CreateFrozenPen(Brushes.LightCoral);

		/// <summary>
		/// Get the LightCyan Pen (255, 224, 255, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightCyan => lightCyan;

		private static readonly Pen lightCyan = CreateFrozenPen(Brushes.LightCyan);

		/// <summary>
		/// Get the LightGoldenrodYellow Pen (255, 250, 250, 210).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightGoldenrodYellow => lightGoldenrodYellow;

		private static readonly Pen lightGoldenrodYellow = CreateFrozenPen(Brushes.LightGoldenrodYellow);

		/// <summary>
		/// Get the LightGray Pen (255, 211, 211, 211).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightGray => lightGray;

		/// <summary>
		/// LightGray is 211 on each channel, a pale grey above Silver at 192 and below Gainsboro at
		/// 220.
		/// </summary>
		private static readonly Pen lightGray = CreateFrozenPen(Brushes.LightGray);

		/// <summary>
		/// Get the LightGreen Pen (255, 144, 238, 144).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightGreen => lightGreen;

		private static readonly Pen lightGreen = CreateFrozenPen(Brushes.LightGreen);

		/// <summary>
		/// Get the LightPink Pen (255, 255, 182, 193).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LightPink => lightPink;

		private static readonly Pen lightPink = CreateFrozenPen(Brushes.LightPink);

		/// <summary>
		/// Get the LightSalmon Pen (255, 255, 160, 122).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LightSalmon => lightSalmon;

		private static readonly Pen lightSalmon = CreateFrozenPen(Brushes.LightSalmon);

		/// <summary>
		/// Get the LightSeaGreen Pen (255, 32, 178, 170).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightSeaGreen => lightSeaGreen;

		private static readonly Pen lightSeaGreen = CreateFrozenPen(Brushes.LightSeaGreen);

		/// <summary>
		/// Get the LightSkyBlue Pen (255, 135, 206, 250).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LightSkyBlue => lightSkyBlue;

		private static readonly Pen lightSkyBlue = CreateFrozenPen(Brushes.LightSkyBlue);

		/// <summary>
		/// Get the LightSlateGray Pen (255, 119, 136, 153).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightSlateGray => lightSlateGray;

		private static readonly Pen lightSlateGray = CreateFrozenPen(Brushes.LightSlateGray);

		/// <summary>
		/// Get the LightSteelBlue Pen (255, 176, 196, 222).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen LightSteelBlue => lightSteelBlue;

		private static readonly Pen lightSteelBlue = CreateFrozenPen(Brushes.LightSteelBlue);

		/// <summary>
		/// Get the LightYellow Pen (255, 255, 255, 224).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LightYellow => lightYellow;

		/// <summary>
		/// LightYellow (255, 255, 224) sits between Ivory and Yellow. It is a very pale stroke with
		/// little contrast against white.
		/// </summary>
		private static readonly Pen lightYellow = CreateFrozenPen(Brushes.LightYellow);

		/// <summary>
		/// Get the Lime Pen (255, 0, 255, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Lime => lime;

		/// <summary>
		/// Lime is the full-intensity green (0, 255, 0). Green, by contrast, is (0, 128, 0).
		/// </summary>
		private static readonly Pen lime = CreateFrozenPen(Brushes.Lime);

		/// <summary>
		/// Get the LimeGreen Pen (255, 50, 205, 50).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen LimeGreen => limeGreen;

		private static readonly Pen limeGreen = CreateFrozenPen(Brushes.LimeGreen);

		/// <summary>
		/// Get the Linen Pen (255, 250, 240, 230).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Linen => linen;

		private static readonly Pen linen = CreateFrozenPen(Brushes.Linen);

		/// <summary>
		/// Get the Magenta Pen (255, 255, 0, 255).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Magenta => magenta;

		/// <summary>
		/// The same ARGB value as Fuchsia (255, 255, 0, 255), but a different instance. Reference
		/// equality between the two pens is false.
		/// </summary>
		private static readonly Pen magenta = CreateFrozenPen(Brushes.Magenta);

		/// <summary>
		/// Get the Maroon Pen (255, 128, 0, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Maroon => maroon;

		/// <summary>
		/// Maroon is (128, 0, 0), the half-intensity red. DarkRed at 139 is a little brighter.
		/// </summary>
		private static readonly Pen maroon = CreateFrozenPen(Brushes.Maroon);

		/// <summary>
		/// Get the MediumAquamarine Pen (255, 102, 205, 170).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen MediumAquamarine => mediumAquamarine;

		private static readonly Pen mediumAquamarine = CreateFrozenPen(Brushes.MediumAquamarine);

		/// <summary>
		/// Get the MediumBlue Pen (255, 0, 0, 205).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumBlue => mediumBlue;

		private static readonly Pen mediumBlue = CreateFrozenPen(Brushes.MediumBlue);

		/// <summary>
		/// Get the MediumOrchid Pen (255, 186, 85, 211).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumOrchid => mediumOrchid;

		private static readonly Pen mediumOrchid = CreateFrozenPen(Brushes.MediumOrchid);

		/// <summary>
		/// Get the MediumPurple Pen (255, 147, 112, 219).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumPurple => mediumPurple;

		private static readonly Pen mediumPurple = CreateFrozenPen(Brushes.MediumPurple);

		/// <summary>
		/// Get the MediumSeaGreen Pen (255, 60, 179, 113).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen MediumSeaGreen => mediumSeaGreen;

		private static readonly Pen mediumSeaGreen = CreateFrozenPen(Brushes.MediumSeaGreen);

		/// <summary>
		/// Get the MediumSlateBlue Pen (255, 123, 104, 238).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumSlateBlue => mediumSlateBlue;

		private static readonly Pen mediumSlateBlue = CreateFrozenPen(Brushes.MediumSlateBlue);

		/// <summary>
		/// Get the MediumSpringGreen Pen (255, 0, 250, 154).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumSpringGreen => mediumSpringGreen;

		private static readonly Pen mediumSpringGreen = CreateFrozenPen(Brushes.MediumSpringGreen);

		/// <summary>
		/// Get the MediumTurquoise Pen (255, 72, 209, 204).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen MediumTurquoise => mediumTurquoise;

		private static readonly Pen mediumTurquoise = CreateFrozenPen(Brushes.MediumTurquoise);

		/// <summary>
		/// Get the MediumVioletRed Pen (255, 199, 21, 133).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MediumVioletRed => mediumVioletRed;

		private static readonly Pen mediumVioletRed = CreateFrozenPen(Brushes.MediumVioletRed);

		/// <summary>
		/// Get the MidnightBlue Pen (255, 25, 25, 112).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen MidnightBlue => midnightBlue;

		private static readonly Pen midnightBlue = CreateFrozenPen(Brushes.MidnightBlue);

		/// <summary>
		/// Get the MintCream Pen (255, 245, 255, 250).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen MintCream => mintCream;

		/// <summary>
		/// MintCream (245, 255, 250) is another near-white, within 10 of White on every channel.
		/// </summary>
		private static readonly Pen mintCream = CreateFrozenPen(Brushes.MintCream);

		/// <summary>
		/// Get the MistyRose Pen (255, 255, 228, 225).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen MistyRose => mistyRose;

		private static readonly Pen mistyRose = CreateFrozenPen(Brushes.MistyRose);

		/// <summary>
		/// Get the Moccasin Pen (255, 255, 228, 181).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Moccasin => moccasin;

		private static readonly Pen moccasin = CreateFrozenPen(Brushes.Moccasin);

		/// <summary>
		/// Get the NavajoWhite Pen (255, 255, 222, 173).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen NavajoWhite => navajoWhite;

		private static readonly Pen navajoWhite = CreateFrozenPen(Brushes.NavajoWhite);

		/// <summary>
		/// Get the Navy Pen (255, 0, 0, 128).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Navy => navy;

		/// <summary>
		/// Navy is blue-only at 128, the darkest of the pure-blue pens in this set.
		/// </summary>
		private static readonly Pen navy = CreateFrozenPen(Brushes.Navy);

		/// <summary>
		/// Get the OldLace Pen (255, 253, 245, 230).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen OldLace => oldLace;

		private static readonly Pen oldLace = CreateFrozenPen(Brushes.OldLace);

		/// <summary>
		/// Get the Olive Pen (255, 128, 128, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Olive => olive;

		/// <summary>
		/// Olive is (128, 128, 0), the half-intensity counterpart of Yellow (255, 255, 0).
		/// </summary>
		private static readonly Pen olive = CreateFrozenPen(Brushes.Olive);

		/// <summary>
		/// Get the OliveDrab Pen (255, 107, 142, 35).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen OliveDrab => oliveDrab;

		private static readonly Pen oliveDrab = CreateFrozenPen(Brushes.OliveDrab);

		/// <summary>
		/// Get the Orange Pen (255, 255, 165, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Orange => orange;

		private static readonly Pen orange = CreateFrozenPen(Brushes.Orange);

		/// <summary>
		/// Get the OrangeRed Pen (255, 255, 69, 0).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen OrangeRed => orangeRed;

		private static readonly Pen orangeRed = CreateFrozenPen(Brushes.OrangeRed);

		/// <summary>
		/// Get the Orchid Pen (255, 218, 112, 214).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Orchid => orchid;

		private static readonly Pen orchid = CreateFrozenPen(Brushes.Orchid);

		/// <summary>
		/// Get the PaleGoldenrod Pen (255, 238, 232, 170).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen PaleGoldenrod => paleGoldenrod;

		private static readonly Pen paleGoldenrod = CreateFrozenPen(Brushes.PaleGoldenrod);

		/// <summary>
		/// Get the PaleGreen Pen (255, 152, 251, 152).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen PaleGreen => paleGreen;

		private static readonly Pen paleGreen = CreateFrozenPen(Brushes.PaleGreen);

		/// <summary>
		/// Get the PaleTurquoise Pen (255, 175, 238, 238).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen PaleTurquoise => paleTurquoise;

		private static readonly Pen paleTurquoise = CreateFrozenPen(Brushes.PaleTurquoise);

		/// <summary>
		/// Get the PaleVioletRed Pen (255, 219, 112, 147).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen PaleVioletRed => paleVioletRed;

		private static readonly Pen paleVioletRed = CreateFrozenPen(Brushes.PaleVioletRed);

		/// <summary>
		/// Get the PapayaWhip Pen (255, 255, 239, 213).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen PapayaWhip => papayaWhip;

		private static readonly Pen papayaWhip = CreateFrozenPen(Brushes.PapayaWhip);

		/// <summary>
		/// Get the PeachPuff Pen (255, 255, 218, 185).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen PeachPuff => peachPuff;

		private static readonly Pen peachPuff = CreateFrozenPen(Brushes.PeachPuff);

		/// <summary>
		/// Get the Peru Pen (255, 205, 133, 63).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Peru => peru;

		private static readonly Pen peru = CreateFrozenPen(Brushes.Peru);

		/// <summary>
		/// Get the Pink Pen (255, 255, 192, 203).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Pink => pink;

		private static readonly Pen pink = CreateFrozenPen(Brushes.Pink);

		/// <summary>
		/// Get the Plum Pen (255, 221, 160, 221).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Plum => plum;

		private static readonly Pen plum = CreateFrozenPen(Brushes.Plum);

		/// <summary>
		/// Get the PowderBlue Pen (255, 176, 224, 230).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen PowderBlue => powderBlue;

		private static readonly Pen powderBlue = CreateFrozenPen(Brushes.PowderBlue);

		/// <summary>
		/// Get the Purple Pen (255, 128, 0, 128).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Purple => purple;

		/// <summary>
		/// Purple is (128, 0, 128), with equal red and blue at half intensity. It is darker than
		/// DarkMagenta, which is 139 on the same two channels.
		/// </summary>
		private static readonly Pen purple = CreateFrozenPen(Brushes.Purple);

		/// <summary>
		/// Get the Red Pen (255, 255, 0, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Red => red;

		/// <summary>
		/// Red is (255, 0, 0) at full alpha. For a thicker or dashed red outline, call Clone() on
		/// this pen and change the copy, because assigning to this instance throws.
		/// </summary>
		private static readonly Pen red = CreateFrozenPen(Brushes.Red);

		/// <summary>
		/// Get the RosyBrown Pen (255, 188, 143, 143).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen RosyBrown => rosyBrown;

		private static readonly Pen rosyBrown = CreateFrozenPen(Brushes.RosyBrown);

		/// <summary>
		/// Get the RoyalBlue Pen (255, 65, 105, 225).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen RoyalBlue => royalBlue;

		private static readonly Pen royalBlue = CreateFrozenPen(Brushes.RoyalBlue);

		/// <summary>
		/// Get the SaddleBrown Pen (255, 139, 69, 19).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen SaddleBrown => saddleBrown;

		private static readonly Pen saddleBrown = CreateFrozenPen(Brushes.SaddleBrown);

		/// <summary>
		/// Get the Salmon Pen (255, 250, 128, 114).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Salmon => salmon;

		private static readonly Pen salmon = CreateFrozenPen(Brushes.Salmon);

		/// <summary>
		/// Get the SandyBrown Pen (255, 244, 164, 96).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SandyBrown => sandyBrown;

		private static readonly Pen sandyBrown = CreateFrozenPen(Brushes.SandyBrown);

		/// <summary>
		/// Get the SeaGreen Pen (255, 46, 139, 87).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SeaGreen => seaGreen;

		private static readonly Pen seaGreen = CreateFrozenPen(Brushes.SeaGreen);

		/// <summary>
		/// Get the SeaShell Pen (255, 255, 245, 238).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SeaShell => seaShell;

		private static readonly Pen seaShell = CreateFrozenPen(Brushes.SeaShell);

		/// <summary>
		/// Get the Sienna Pen (255, 160, 82, 45).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Sienna => sienna;

		private static readonly Pen sienna = CreateFrozenPen(Brushes.Sienna);

		/// <summary>
		/// Get the Silver Pen (255, 192, 192, 192).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Silver => silver;

		/// <summary>
		/// Silver is 192 on each channel, between DarkGray at 169 and LightGray at 211.
		/// </summary>
		private static readonly Pen silver = CreateFrozenPen(Brushes.Silver);

		/// <summary>
		/// Get the SkyBlue Pen (255, 135, 206, 235).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SkyBlue => skyBlue;

		private static readonly Pen skyBlue = CreateFrozenPen(Brushes.SkyBlue);

		/// <summary>
		/// Get the SlateBlue Pen (255, 106, 90, 205).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SlateBlue => slateBlue;

		private static readonly Pen slateBlue = CreateFrozenPen(Brushes.SlateBlue);

		/// <summary>
		/// Get the SlateGray Pen (255, 112, 128, 144).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen SlateGray => slateGray;

		private static readonly Pen slateGray = CreateFrozenPen(Brushes.SlateGray);

		/// <summary>
		/// Get the Snow Pen (255, 255, 250, 250).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Snow => snow;

		/// <summary>
		/// Snow (255, 250, 250) is close to white. A one-unit stroke in this colour is hard to see
		/// on light backgrounds.
		/// </summary>
		private static readonly Pen snow = CreateFrozenPen(Brushes.Snow);

		/// <summary>
		/// Get the SpringGreen Pen (255, 0, 255, 127).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen SpringGreen => springGreen;

		private static readonly Pen springGreen = CreateFrozenPen(Brushes.SpringGreen);

		/// <summary>
		/// Get the SteelBlue Pen (255, 70, 130, 180).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen SteelBlue => steelBlue;

		private static readonly Pen steelBlue = CreateFrozenPen(Brushes.SteelBlue);

		/// <summary>
		/// Get the Tan Pen (255, 210, 180, 140).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Tan => tan;

		private static readonly Pen tan = CreateFrozenPen(Brushes.Tan);

		/// <summary>
		/// Get the Teal Pen (255, 0, 128, 128).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Teal => teal;

		/// <summary>
		/// Teal is (0, 128, 128), the half-intensity counterpart of Aqua and Cyan. DarkCyan, at 139
		/// on both channels, is slightly brighter.
		/// </summary>
		private static readonly Pen teal = CreateFrozenPen(Brushes.Teal);

		/// <summary>
		/// Get the Thistle Pen (255, 216, 191, 216).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Thistle => thistle;

		private static readonly Pen thistle = CreateFrozenPen(Brushes.Thistle);

		/// <summary>
		/// Get the Tomato Pen (255, 255, 99, 71).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Tomato => tomato;

		private static readonly Pen tomato = CreateFrozenPen(Brushes.Tomato);

		/// <summary>
		/// Get the Transparent Pen (0, 255, 255, 255).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Transparent => transparent;

		/// <summary>
		/// The only pen here whose alpha is 0. Its stroke lays down no visible ink, yet it still
		/// has the same 1.0 width as every other pen. A geometry's bounds computed with this pen,
		/// for example through GetRenderBounds, are therefore still widened by half a unit on each
		/// side. Drawing with it still creates a stroked shape, so WPF hit testing can register it
		/// even though nothing shows on screen. The RGB channels (255, 255, 255) have no effect on
		/// the output while alpha stays 0.
		/// </summary>
		private static readonly Pen transparent = CreateFrozenPen(Brushes.Transparent);

		/// <summary>
		/// Get the Turquoise Pen (255, 64, 224, 208).
		/// </summary>
		[zxGs.Fxfb]
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public static Pen Turquoise => turquoise;

		private static readonly Pen turquoise = CreateFrozenPen(Brushes.Turquoise);

		/// <summary>
		/// Get the Violet Pen (255, 238, 130, 238).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Violet => violet;

		private static readonly Pen violet = CreateFrozenPen(Brushes.Violet);

		/// <summary>
		/// Get the Wheat Pen (255, 245, 222, 179).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Wheat => wheat;

		private static readonly Pen wheat = CreateFrozenPen(Brushes.Wheat);

		/// <summary>
		/// Get the White Pen (255, 255, 255, 255).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen White => white;

		/// <summary>
		/// White is 255 on every channel. On a white background it draws nothing visible, though
		/// the stroke still takes part in bounds and hit testing like any other pen.
		/// </summary>
		private static readonly Pen white = CreateFrozenPen(Brushes.White);

		/// <summary>
		/// Get the WhiteSmoke Pen (255, 245, 245, 245).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen WhiteSmoke => whiteSmoke;

		/// <summary>
		/// WhiteSmoke is 245 on each channel, the palest grey and only 10 below White.
		/// </summary>
		private static readonly Pen whiteSmoke = CreateFrozenPen(Brushes.WhiteSmoke);

		/// <summary>
		/// Get the Yellow Pen (255, 255, 255, 0).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen Yellow => yellow;

		/// <summary>
		/// Yellow is full red plus full green with no blue. Its contrast against the near-white
		/// pens such as Ivory and LightYellow is low.
		/// </summary>
		private static readonly Pen yellow = CreateFrozenPen(Brushes.Yellow);

		/// <summary>
		/// Get the YellowGreen Pen (255, 154, 205, 50).
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		[zxGs.Fxfb]
		public static Pen YellowGreen => yellowGreen;

		private static readonly Pen yellowGreen = CreateFrozenPen(Brushes.YellowGreen);
	}
}
