using System.Windows.Media;

namespace zaldaNia.Canvas.Drawing
{

  /// <summary>
  /// Contains predefined <see cref="Pen"/> instances.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public static class Pens
  {
    // MelbeTra disable InconsistentNaming
    private static readonly Pen aliceBlue = noneat(Brushes.AliceBlue);
    /// <summary>
    /// These initialisers run once, in the order they appear, when the type is first used. All of
    /// them run at that moment, even if only one property is read. Each one calls only the
    /// stateless noneat method and a Brushes member, so reordering the fields or adding new ones
    /// cannot make one field read another before it is set.
    /// </summary>
    private static readonly Pen antiqueWhite = noneat(Brushes.AntiqueWhite);
    private static readonly Pen aqua = noneat(Brushes.Aqua);
    private static readonly Pen aquamarine = noneat(Brushes.Aquamarine);
    private static readonly Pen azure = noneat(Brushes.Azure);
    private static readonly Pen beige = noneat(Brushes.Beige);
    private static readonly Pen bisque = noneat(Brushes.Bisque);
    /// <summary>
    /// Every pen in this class shares the same 1.0 width and the default caps, joins and dash
    /// style. Only the brush differs from one field to the next.
    /// </summary>
    private static readonly Pen black = noneat(Brushes.Black);
    private static readonly Pen blanchedAlmond = noneat(Brushes.BlanchedAlmond);
    private static readonly Pen blue = noneat(Brushes.Blue);
    private static readonly Pen blueViolet = noneat(Brushes.BlueViolet);
    private static readonly Pen brown = noneat(Brushes.Brown);
    private static readonly Pen burlyWood = noneat(Brushes.BurlyWood);
    private static readonly Pen cadetBlue = noneat(Brushes.CadetBlue);
    private static readonly Pen chartreuse = noneat(Brushes.Chartreuse);
    private static readonly Pen chocolate = noneat(Brushes.Chocolate);
    private static readonly Pen coral = noneat(Brushes.Coral);
    private static readonly Pen cornflowerBlue = noneat(Brushes.CornflowerBlue);
    private static readonly Pen cornsilk = noneat(Brushes.Cornsilk);
    private static readonly Pen crimson = noneat(Brushes.Crimson);
    private static readonly Pen cyan = noneat(Brushes.Cyan);
    private static readonly Pen darkBlue = noneat(Brushes.DarkBlue);
    private static readonly Pen darkCyan = noneat(Brushes.DarkCyan);
    private static readonly Pen darkGoldenrod = noneat(Brushes.DarkGoldenrod);
    private static readonly Pen darkGray = noneat(Brushes.DarkGray);
    private static readonly Pen darkGreen = noneat(Brushes.DarkGreen);
    private static readonly Pen darkKhaki = noneat(Brushes.DarkKhaki);
    private static readonly Pen darkMagenta = noneat(Brushes.DarkMagenta);
    private static readonly Pen darkOliveGreen = noneat(Brushes.DarkOliveGreen);
    private static readonly Pen darkOrange = noneat(Brushes.DarkOrange);
    private static readonly Pen darkOrchid = noneat(Brushes.DarkOrchid);
    private static readonly Pen darkRed = noneat(Brushes.DarkRed);
    private static readonly Pen darkSalmon = noneat(Brushes.DarkSalmon);
    private static readonly Pen darkSeaGreen = noneat(Brushes.DarkSeaGreen);
    private static readonly Pen darkSlateBlue = noneat(Brushes.DarkSlateBlue);
    private static readonly Pen darkSlateGray = noneat(Brushes.DarkSlateGray);
    private static readonly Pen darkTurquoise = noneat(Brushes.DarkTurquoise);
    private static readonly Pen darkViolet = noneat(Brushes.DarkViolet);
    private static readonly Pen deepPink = noneat(Brushes.DeepPink);
    private static readonly Pen deepSkyBlue = noneat(Brushes.DeepSkyBlue);
    private static readonly Pen dimGray = noneat(Brushes.DimGray);
    private static readonly Pen dodgerBlue = noneat(Brushes.DodgerBlue);
    private static readonly Pen firebrick = noneat(Brushes.Firebrick);
    private static readonly Pen floralWhite = noneat(Brushes.FloralWhite);
    private static readonly Pen forestGreen = noneat(Brushes.ForestGreen);
    private static readonly Pen fuchsia = noneat(Brushes.Fuchsia);
    private static readonly Pen gainsboro = noneat(Brushes.Gainsboro);
    private static readonly Pen ghostWhite = noneat(Brushes.GhostWhite);
    private static readonly Pen gold = noneat(Brushes.Gold);
    private static readonly Pen goldenrod = noneat(Brushes.Goldenrod);
    private static readonly Pen gray = noneat(Brushes.Gray);
    private static readonly Pen green = noneat(Brushes.Green);
    private static readonly Pen greenYellow = noneat(Brushes.GreenYellow);
    private static readonly Pen honeydew = noneat(Brushes.Honeydew);
    private static readonly Pen hotPink = noneat(Brushes.HotPink);
    private static readonly Pen indianRed = noneat(Brushes.IndianRed);
    private static readonly Pen indigo = noneat(Brushes.Indigo);
    private static readonly Pen ivory = noneat(Brushes.Ivory);
    private static readonly Pen khaki = noneat(Brushes.Khaki);
    private static readonly Pen lavender = noneat(Brushes.Lavender);
    private static readonly Pen lavenderBlush = noneat(Brushes.LavenderBlush);
    private static readonly Pen lawnGreen = noneat(Brushes.LawnGreen);
    private static readonly Pen lemonChiffon = noneat(Brushes.LemonChiffon);
    private static readonly Pen lightBlue = noneat(Brushes.LightBlue);
    private static readonly Pen lightCoral = noneat(Brushes.LightCoral);
    private static readonly Pen lightCyan = noneat(Brushes.LightCyan);
    private static readonly Pen lightGoldenrodYellow = noneat(Brushes.LightGoldenrodYellow);
    private static readonly Pen lightGray = noneat(Brushes.LightGray);
    private static readonly Pen lightGreen = noneat(Brushes.LightGreen);
    private static readonly Pen lightPink = noneat(Brushes.LightPink);
    private static readonly Pen lightSalmon = noneat(Brushes.LightSalmon);
    private static readonly Pen lightSeaGreen = noneat(Brushes.LightSeaGreen);
    private static readonly Pen lightSkyBlue = noneat(Brushes.LightSkyBlue);
    private static readonly Pen lightSlateGray = noneat(Brushes.LightSlateGray);
    private static readonly Pen lightSteelBlue = noneat(Brushes.LightSteelBlue);
    private static readonly Pen lightYellow = noneat(Brushes.LightYellow);
    private static readonly Pen lime = noneat(Brushes.Lime);
    private static readonly Pen limeGreen = noneat(Brushes.LimeGreen);
    private static readonly Pen linen = noneat(Brushes.Linen);
    private static readonly Pen magenta = noneat(Brushes.Magenta);
    private static readonly Pen maroon = noneat(Brushes.Maroon);
    private static readonly Pen mediumAquamarine = noneat(Brushes.MediumAquamarine);
    private static readonly Pen mediumBlue = noneat(Brushes.MediumBlue);
    private static readonly Pen mediumOrchid = noneat(Brushes.MediumOrchid);
    private static readonly Pen mediumPurple = noneat(Brushes.MediumPurple);
    private static readonly Pen mediumSeaGreen = noneat(Brushes.MediumSeaGreen);
    private static readonly Pen mediumSlateBlue = noneat(Brushes.MediumSlateBlue);
    private static readonly Pen mediumSpringGreen = noneat(Brushes.MediumSpringGreen);
    private static readonly Pen mediumTurquoise = noneat(Brushes.MediumTurquoise);
    private static readonly Pen mediumVioletRed = noneat(Brushes.MediumVioletRed);
    private static readonly Pen midnightBlue = noneat(Brushes.MidnightBlue);
    private static readonly Pen mintCream = noneat(Brushes.MintCream);
    private static readonly Pen mistyRose = noneat(Brushes.MistyRose);
    private static readonly Pen moccasin = noneat(Brushes.Moccasin);
    private static readonly Pen navajoWhite = noneat(Brushes.NavajoWhite);
    private static readonly Pen navy = noneat(Brushes.Navy);
    private static readonly Pen oldLace = noneat(Brushes.OldLace);
    private static readonly Pen olive = noneat(Brushes.Olive);
    private static readonly Pen oliveDrab = noneat(Brushes.OliveDrab);
    private static readonly Pen orange = noneat(Brushes.Orange);
    private static readonly Pen orangeRed = noneat(Brushes.OrangeRed);
    private static readonly Pen orchid = noneat(Brushes.Orchid);
    private static readonly Pen paleGoldenrod = noneat(Brushes.PaleGoldenrod);
    private static readonly Pen paleGreen = noneat(Brushes.PaleGreen);
    private static readonly Pen paleTurquoise = noneat(Brushes.PaleTurquoise);
    private static readonly Pen paleVioletRed = noneat(Brushes.PaleVioletRed);
    private static readonly Pen papayaWhip = noneat(Brushes.PapayaWhip);
    private static readonly Pen peachPuff = noneat(Brushes.PeachPuff);
    private static readonly Pen peru = noneat(Brushes.Peru);
    private static readonly Pen pink = noneat(Brushes.Pink);
    private static readonly Pen plum = noneat(Brushes.Plum);
    private static readonly Pen powderBlue = noneat(Brushes.PowderBlue);
    private static readonly Pen purple = noneat(Brushes.Purple);
    private static readonly Pen red = noneat(Brushes.Red);
    private static readonly Pen rosyBrown = noneat(Brushes.RosyBrown);
    private static readonly Pen royalBlue = noneat(Brushes.RoyalBlue);
    private static readonly Pen saddleBrown = noneat(Brushes.SaddleBrown);
    private static readonly Pen salmon = noneat(Brushes.Salmon);
    private static readonly Pen sandyBrown = noneat(Brushes.SandyBrown);
    private static readonly Pen seaGreen = noneat(Brushes.SeaGreen);
    private static readonly Pen seaShell = noneat(Brushes.SeaShell);
    private static readonly Pen sienna = noneat(Brushes.Sienna);
    private static readonly Pen silver = noneat(Brushes.Silver);
    private static readonly Pen skyBlue = noneat(Brushes.SkyBlue);
    private static readonly Pen slateBlue = noneat(Brushes.SlateBlue);
    private static readonly Pen slateGray = noneat(Brushes.SlateGray);
    private static readonly Pen snow = noneat(Brushes.Snow);
    private static readonly Pen springGreen = noneat(Brushes.SpringGreen);
    private static readonly Pen steelBlue = noneat(Brushes.SteelBlue);
    private static readonly Pen tan = noneat(Brushes.Tan);
    private static readonly Pen teal = noneat(Brushes.Teal);
    private static readonly Pen thistle = noneat(Brushes.Thistle);
    private static readonly Pen tomato = noneat(Brushes.Tomato);
    /// <summary>
    /// This pen still has a real stroke width of 1.0. Drawing with it changes nothing visible.
    /// However, the stroke can still take part in any bounds or hit-testing calculation that
    /// includes the pen. That differs from passing a null pen, which adds no stroke at all.
    /// </summary>
    private static readonly Pen transparent = noneat(Brushes.Transparent);
    private static readonly Pen turquoise = noneat(Brushes.Turquoise);
    private static readonly Pen violet = noneat(Brushes.Violet);
    private static readonly Pen wheat = noneat(Brushes.Wheat);
    /// <summary>
    /// A white or near-white pen such as this one becomes invisible on a white background. The
    /// class does nothing to adapt colours to the surface being drawn on.
    /// </summary>
    private static readonly Pen white = noneat(Brushes.White);
    private static readonly Pen whiteSmoke = noneat(Brushes.WhiteSmoke);
    private static readonly Pen yellow = noneat(Brushes.Yellow);
    /// <summary>
    /// A new colour should follow the same pattern: a field initialised through noneat and a
    /// read-only property returning it. That way the new pen is also frozen and shared.
    /// </summary>
    private static readonly Pen yellowGreen = noneat(Brushes.YellowGreen);

    /// <summary>
    /// Creates an immutable <see cref="Pen"/> from the given brush.
    /// </summary>
    /// <param name="brush">The brush to use.</param>
    /// <returns>The pen instance.</returns>
    private static Pen noneat(Brush brush)
    {
      // Brushes returns brushes that are already frozen, so GetAsFrozen normally hands back the
      // same instance without copying. A frozen brush is needed here because a Pen can only be
      // frozen when everything it refers to can also be frozen. If the brush were left mutable and
      // changed later, every pen built from it would change with it, which the class summary rules
      // out.
      var pen = new Pen(brush.GetAsFrozen() as Brush, 1.0d);
      // GetAsFrozen returns a frozen copy and leaves the local pen untouched. Only the frozen copy
      // escapes this method, so no caller ever holds a mutable pen. A frozen Freezable can be read
      // from any thread and needs no change notifications, which is why one shared instance is
      // enough for each colour.
      return pen.GetAsFrozen() as Pen;
    }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for AliceBlue.
    /// </summary>
    public static Pen AliceBlue { get { return aliceBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for AntiqueWhite.
    /// </summary>
    public static Pen AntiqueWhite { get { return antiqueWhite; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Aqua.
    /// </summary>
    public static Pen Aqua { get { return aqua; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Aquamarine.
    /// </summary>
    public static Pen Aquamarine { get { return aquamarine; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Azure.
    /// </summary>
    public static Pen Azure { get { return azure; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Beige.
    /// </summary>
    public static Pen Beige { get { return beige; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Bisque.
    /// </summary>
    public static Pen Bisque { get { return bisque; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Black.
    /// </summary>
    public static Pen Black { get { return black; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for BlanchedAlmond.
    /// </summary>
    public static Pen BlanchedAlmond { get { return blanchedAlmond; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Blue.
    /// </summary>
    public static Pen Blue { get { return blue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for BlueViolet.
    /// </summary>
    public static Pen BlueViolet { get { return blueViolet; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Brown.
    /// </summary>
    public static Pen Brown { get { return brown; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for BurlyWood.
    /// </summary>
    public static Pen BurlyWood { get { return burlyWood; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for CadetBlue.
    /// </summary>
    public static Pen CadetBlue { get { return cadetBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Chartreuse.
    /// </summary>
    public static Pen Chartreuse { get { return chartreuse; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Chocolate.
    /// </summary>
    public static Pen Chocolate { get { return chocolate; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Coral.
    /// </summary>
    public static Pen Coral { get { return coral; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for CornflowerBlue.
    /// </summary>
    public static Pen CornflowerBlue { get { return cornflowerBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Cornsilk.
    /// </summary>
    public static Pen Cornsilk { get { return cornsilk; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Crimson.
    /// </summary>
    public static Pen Crimson { get { return crimson; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Cyan.
    /// </summary>
    public static Pen Cyan { get { return cyan; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkBlue.
    /// </summary>
    public static Pen DarkBlue { get { return darkBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkCyan.
    /// </summary>
    public static Pen DarkCyan { get { return darkCyan; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkGoldenrod.
    /// </summary>
    public static Pen DarkGoldenrod { get { return darkGoldenrod; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkGray.
    /// </summary>
    public static Pen DarkGray { get { return darkGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkGreen.
    /// </summary>
    public static Pen DarkGreen { get { return darkGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkKhaki.
    /// </summary>
    public static Pen DarkKhaki { get { return darkKhaki; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkMagenta.
    /// </summary>
    public static Pen DarkMagenta { get { return darkMagenta; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkOliveGreen.
    /// </summary>
    public static Pen DarkOliveGreen { get { return darkOliveGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkOrange.
    /// </summary>
    public static Pen DarkOrange { get { return darkOrange; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkOrchid.
    /// </summary>
    public static Pen DarkOrchid { get { return darkOrchid; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkRed.
    /// </summary>
    public static Pen DarkRed { get { return darkRed; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkSalmon.
    /// </summary>
    public static Pen DarkSalmon { get { return darkSalmon; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkSeaGreen.
    /// </summary>
    public static Pen DarkSeaGreen { get { return darkSeaGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkSlateBlue.
    /// </summary>
    public static Pen DarkSlateBlue { get { return darkSlateBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkSlateGray.
    /// </summary>
    public static Pen DarkSlateGray { get { return darkSlateGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkTurquoise.
    /// </summary>
    public static Pen DarkTurquoise { get { return darkTurquoise; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DarkViolet.
    /// </summary>
    public static Pen DarkViolet { get { return darkViolet; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DeepPink.
    /// </summary>
    public static Pen DeepPink { get { return deepPink; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DeepSkyBlue.
    /// </summary>
    public static Pen DeepSkyBlue { get { return deepSkyBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DimGray.
    /// </summary>
    public static Pen DimGray { get { return dimGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for DodgerBlue.
    /// </summary>
    public static Pen DodgerBlue { get { return dodgerBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Firebrick.
    /// </summary>
    public static Pen Firebrick { get { return firebrick; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for FloralWhite.
    /// </summary>
    public static Pen FloralWhite { get { return floralWhite; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for ForestGreen.
    /// </summary>
    public static Pen ForestGreen { get { return forestGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Fuchsia.
    /// </summary>
    public static Pen Fuchsia { get { return fuchsia; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Gainsboro.
    /// </summary>
    public static Pen Gainsboro { get { return gainsboro; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for GhostWhite.
    /// </summary>
    public static Pen GhostWhite { get { return ghostWhite; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Gold.
    /// </summary>
    public static Pen Gold { get { return gold; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Goldenrod.
    /// </summary>
    public static Pen Goldenrod { get { return goldenrod; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Gray.
    /// </summary>
    public static Pen Gray { get { return gray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Green.
    /// </summary>
    public static Pen Green { get { return green; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for GreenYellow.
    /// </summary>
    public static Pen GreenYellow { get { return greenYellow; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Honeydew.
    /// </summary>
    public static Pen Honeydew { get { return honeydew; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for HotPink.
    /// </summary>
    public static Pen HotPink { get { return hotPink; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for IndianRed.
    /// </summary>
    public static Pen IndianRed { get { return indianRed; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Indigo.
    /// </summary>
    public static Pen Indigo { get { return indigo; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Ivory.
    /// </summary>
    public static Pen Ivory { get { return ivory; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Khaki.
    /// </summary>
    public static Pen Khaki { get { return khaki; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Lavender.
    /// </summary>
    public static Pen Lavender { get { return lavender; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LavenderBlush.
    /// </summary>
    public static Pen LavenderBlush { get { return lavenderBlush; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LawnGreen.
    /// </summary>
    public static Pen LawnGreen { get { return lawnGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LemonChiffon.
    /// </summary>
    public static Pen LemonChiffon { get { return lemonChiffon; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightBlue.
    /// </summary>
    public static Pen LightBlue { get { return lightBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightCoral.
    /// </summary>
    public static Pen LightCoral { get { return lightCoral; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightCyan.
    /// </summary>
    public static Pen LightCyan { get { return lightCyan; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightGoldenrodYellow.
    /// </summary>
    public static Pen LightGoldenrodYellow { get { return lightGoldenrodYellow; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightGray.
    /// </summary>
    public static Pen LightGray { get { return lightGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightGreen.
    /// </summary>
    public static Pen LightGreen { get { return lightGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightPink.
    /// </summary>
    public static Pen LightPink { get { return lightPink; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightSalmon.
    /// </summary>
    public static Pen LightSalmon { get { return lightSalmon; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightSeaGreen.
    /// </summary>
    public static Pen LightSeaGreen { get { return lightSeaGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightSkyBlue.
    /// </summary>
    public static Pen LightSkyBlue { get { return lightSkyBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightSlateGray.
    /// </summary>
    public static Pen LightSlateGray { get { return lightSlateGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightSteelBlue.
    /// </summary>
    public static Pen LightSteelBlue { get { return lightSteelBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LightYellow.
    /// </summary>
    public static Pen LightYellow { get { return lightYellow; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Lime.
    /// </summary>
    public static Pen Lime { get { return lime; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for LimeGreen.
    /// </summary>
    public static Pen LimeGreen { get { return limeGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Linen.
    /// </summary>
    public static Pen Linen { get { return linen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Magenta.
    /// </summary>
    public static Pen Magenta { get { return magenta; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Maroon.
    /// </summary>
    public static Pen Maroon { get { return maroon; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumAquamarine.
    /// </summary>
    public static Pen MediumAquamarine { get { return mediumAquamarine; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumBlue.
    /// </summary>
    public static Pen MediumBlue { get { return mediumBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumOrchid.
    /// </summary>
    public static Pen MediumOrchid { get { return mediumOrchid; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumPurple.
    /// </summary>
    public static Pen MediumPurple { get { return mediumPurple; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumSeaGreen.
    /// </summary>
    public static Pen MediumSeaGreen { get { return mediumSeaGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumSlateBlue.
    /// </summary>
    public static Pen MediumSlateBlue { get { return mediumSlateBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumSpringGreen.
    /// </summary>
    public static Pen MediumSpringGreen { get { return mediumSpringGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumTurquoise.
    /// </summary>
    public static Pen MediumTurquoise { get { return mediumTurquoise; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MediumVioletRed.
    /// </summary>
    public static Pen MediumVioletRed { get { return mediumVioletRed; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MidnightBlue.
    /// </summary>
    public static Pen MidnightBlue { get { return midnightBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MintCream.
    /// </summary>
    public static Pen MintCream { get { return mintCream; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for MistyRose.
    /// </summary>
    public static Pen MistyRose { get { return mistyRose; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Moccasin.
    /// </summary>
    public static Pen Moccasin { get { return moccasin; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for NavajoWhite.
    /// </summary>
    public static Pen NavajoWhite { get { return navajoWhite; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Navy.
    /// </summary>
    public static Pen Navy { get { return navy; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for OldLace.
    /// </summary>
    public static Pen OldLace { get { return oldLace; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Olive.
    /// </summary>
    public static Pen Olive { get { return olive; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for OliveDrab.
    /// </summary>
    public static Pen OliveDrab { get { return oliveDrab; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Orange.
    /// </summary>
    public static Pen Orange { get { return orange; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for OrangeRed.
    /// </summary>
    public static Pen OrangeRed { get { return orangeRed; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Orchid.
    /// </summary>
    public static Pen Orchid { get { return orchid; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PaleGoldenrod.
    /// </summary>
    public static Pen PaleGoldenrod { get { return paleGoldenrod; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PaleGreen.
    /// </summary>
    public static Pen PaleGreen { get { return paleGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PaleTurquoise.
    /// </summary>
    public static Pen PaleTurquoise { get { return paleTurquoise; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PaleVioletRed.
    /// </summary>
    public static Pen PaleVioletRed { get { return paleVioletRed; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PapayaWhip.
    /// </summary>
    public static Pen PapayaWhip { get { return papayaWhip; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PeachPuff.
    /// </summary>
    public static Pen PeachPuff { get { return peachPuff; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Peru.
    /// </summary>
    public static Pen Peru { get { return peru; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Pink.
    /// </summary>
    public static Pen Pink { get { return pink; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Plum.
    /// </summary>
    public static Pen Plum { get { return plum; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for PowderBlue.
    /// </summary>
    public static Pen PowderBlue { get { return powderBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Purple.
    /// </summary>
    public static Pen Purple { get { return purple; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Red.
    /// </summary>
    public static Pen Red { get { return red; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for RosyBrown.
    /// </summary>
    public static Pen RosyBrown { get { return rosyBrown; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for RoyalBlue.
    /// </summary>
    public static Pen RoyalBlue { get { return royalBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SaddleBrown.
    /// </summary>
    public static Pen SaddleBrown { get { return saddleBrown; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Salmon.
    /// </summary>
    public static Pen Salmon { get { return salmon; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SandyBrown.
    /// </summary>
    public static Pen SandyBrown { get { return sandyBrown; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SeaGreen.
    /// </summary>
    public static Pen SeaGreen { get { return seaGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SeaShell.
    /// </summary>
    public static Pen SeaShell { get { return seaShell; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Sienna.
    /// </summary>
    public static Pen Sienna { get { return sienna; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Silver.
    /// </summary>
    public static Pen Silver { get { return silver; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SkyBlue.
    /// </summary>
    public static Pen SkyBlue { get { return skyBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SlateBlue.
    /// </summary>
    public static Pen SlateBlue { get { return slateBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SlateGray.
    /// </summary>
    public static Pen SlateGray { get { return slateGray; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Snow.
    /// </summary>
    public static Pen Snow { get { return snow; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SpringGreen.
    /// </summary>
    public static Pen SpringGreen { get { return springGreen; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for SteelBlue.
    /// </summary>
    public static Pen SteelBlue { get { return steelBlue; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Tan.
    /// </summary>
    public static Pen Tan { get { return tan; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Teal.
    /// </summary>
    public static Pen Teal { get { return teal; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Thistle.
    /// </summary>
    public static Pen Thistle { get { return thistle; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Tomato.
    /// </summary>
    public static Pen Tomato { get { return tomato; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Transparent.
    /// </summary>
    public static Pen Transparent { get { return transparent; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Turquoise.
    /// </summary>
    public static Pen Turquoise { get { return turquoise; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Violet.
    /// </summary>
    public static Pen Violet { get { return violet; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Wheat.
    /// </summary>
    public static Pen Wheat { get { return wheat; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for White.
    /// </summary>
    public static Pen White { get { return white; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for WhiteSmoke.
    /// </summary>
    public static Pen WhiteSmoke { get { return whiteSmoke; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for Yellow.
    /// </summary>
    public static Pen Yellow { get { return yellow; } }

    /// <summary>
    /// Gets an immutable <see cref="Pen"/> for YellowGreen.
    /// </summary>
    public static Pen YellowGreen { get { return yellowGreen; } }
  }
}
