/*
 * Supplies six themed icons, each a nested class marked [CompiledIconCs] that derives from
 * CompiledIconCsClass. Each nested class holds three instance loaders, and each loader passes one
 * fixed string literal to TiImageConverter.FromCanonicalSExpressionAsciiString and returns the
 * resulting TiImage. A GetThemeImages override in each class pairs the theme keys "Color", "Gray"
 * and "GrayDark" with those three loaders. A public static Id field per class builds a
 * CompiledIconCsId from that class's own Type. The nested classes share no fields, so each one can
 * be read or edited on its own.
 */
using JetBrains.Application.Icons.CompiledIconsCs;
using JetBrains.Application.UI.Icons.Images;

namespace JetBrains.MelbeTra.Features.Diagramming.Resources
{
  /// <summary>
  /// A container only: it declares no fields or methods of its own. Callers use each nested class
  /// through its static Id or through an instance's GetThemeImages. The outer name also qualifies
  /// every typeof expression that builds an Id.
  /// </summary>
  public sealed class FeaturesDiagrammingThemedIcons
  {
    /// <summary>
    /// The [CompiledIconCs] attribute and the CompiledIconCsClass base appear together on every
    /// nested class here. A new icon in this container would follow the same pattern: the
    /// attribute, three loaders, an Id field and a GetThemeImages override.
    /// </summary>
    [CompiledIconCs]
    public sealed class Aggregation : CompiledIconCsClass
    {
      /// <summary>
      /// Builds the image for the "Color" key by handing one string literal to the converter.
      /// Nothing is cached here, so each call runs the converter over the whole string again.
      /// </summary>
      public TiImage Load_Color()
      {
        // The converter's result is returned directly, with no null check or error handling in
        // this method. Whatever the converter does on a malformed literal reaches the caller of
        // this loader unchanged.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,4.06901E-06)(3:End5:0.5,1)(5:Stops9:#FF49667C0:9:#FF1823491:1)))(8:Segments(1:F2:141:90:1:1)(1:L2:141:6)(1:L2:161:6)(1:L2:160:)(1:L2:100:)(1:L2:101:2)(1:L1:71:2)(1:L1:70:)(1:L1:10:)(1:L1:11:6)(1:L1:31:6)(1:L1:31:9)(1:L1:11:9)(1:L1:12:15)(1:L1:72:15)(1:L1:72:13)(1:L2:102:13)(1:L2:102:15)(1:L2:162:15)(1:L2:161:9)(1:L2:141:9)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,4.69501E-06)(3:End5:0.5,1)(5:Stops9:#FF89E4FF0:9:#FF89C3FF1:1)))(8:Segments(1:F1:22:140:0:)(1:L1:62:14)(1:L1:62:13)(1:L1:32:13)(1:L1:32:10)(1:L1:22:10)(1:F2:152:140:0:)(1:L2:152:10)(1:L2:142:10)(1:L2:142:13)(1:L2:112:13)(1:L2:112:14)(1:F2:151:10:0:)(1:L2:111:1)(1:L2:111:2)(1:L2:141:2)(1:L2:141:5)(1:L2:151:5)(1:F1:61:10:1:1)(1:L1:61:2)(1:L1:31:2)(1:L1:31:5)(1:L1:21:5)(1:L1:21:1)(1:L1:61:1)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,5.54865E-06)(3:End11:0.5,1.00001)(5:Stops9:#FF443A230:9:#FF8570461:1)))(8:Segments(1:F2:142:130:1:1)(1:L1:32:13)(1:L1:31:2)(1:L2:141:2)(1:L2:142:13)))(4:Path(4:Fill(6:Linear(5:Start20:0.499998,1.52588E-05)(3:End16:0.499998,1.00002)(5:Stops9:#FFFFE8B50:9:#FFB89A601:1)))(8:Segments(1:F1:82:120:1:1)(1:L1:42:12)(1:L1:41:8)(1:L1:81:8)(1:L1:82:12)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,1.52588E-05)(3:End11:0.5,1.00002)(5:Stops9:#FFFFE8B50:9:#FFB89A601:1)))(8:Segments(1:F2:131:70:1:1)(1:L1:91:7)(1:L1:91:3)(1:L2:131:3)(1:L2:131:7)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,1.52588E-05)(3:End11:0.5,1.00002)(5:Stops9:#FFFFE8B50:9:#FFB89A601:1)))(8:Segments(1:F2:132:120:1:1)(1:L1:92:12)(1:L1:91:8)(1:L2:131:8)(1:L2:132:12)))(4:Path(4:Fill(6:Linear(5:Start20:0.499998,1.52588E-05)(3:End16:0.499998,1.00002)(5:Stops9:#FFFFE8B50:9:#FFB89A601:1)))(8:Segments(1:F1:81:70:1:1)(1:L1:41:7)(1:L1:41:3)(1:L1:81:3)(1:L1:81:7)))(4:Path(4:Fill(6:Linear(5:Start20:0.499996,3.05176E-05)(3:End16:0.499996,1.00003)(5:Stops9:#FF6054330:9:#FFBA9C621:1)))(8:Segments(1:F1:71:60:1:1)(1:L1:51:6)(1:L1:51:4)(1:L1:71:4)(1:L1:71:6)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,3.05176E-05)(3:End11:0.5,1.00003)(5:Stops9:#FF6054330:9:#FFBA9C621:1)))(8:Segments(1:F2:121:60:1:1)(1:L2:101:6)(1:L2:101:4)(1:L2:121:4)(1:L2:121:6)))(4:Path(4:Fill(6:Linear(5:Start20:0.499996,3.05176E-05)(3:End16:0.499996,1.00003)(5:Stops9:#FF6054330:9:#FFBA9C621:1)))(8:Segments(1:F1:72:110:1:1)(1:L1:52:11)(1:L1:51:9)(1:L1:71:9)(1:L1:72:11)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,3.05176E-05)(3:End11:0.5,1.00003)(5:Stops9:#FF6054330:9:#FFBA9C621:1)))(8:Segments(1:F2:122:110:1:1)(1:L2:102:11)(1:L2:101:9)(1:L2:121:9)(1:L2:122:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Serves the "Gray" key in GetThemeImages below. It has the same shape as Load_Color and
      /// differs only in the literal it passes.
      /// </summary>
      public TiImage Load_Gray()
      {
        // If the text follows canonical S-expression form, as the converter's name indicates, each
        // atom is written as its decimal length, a colon and then its characters. Hand-editing an
        // atom therefore also means updating its length prefix.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F2:141:90:1:1)(1:L2:141:6)(1:L2:161:6)(1:L2:160:)(1:L2:100:)(1:L2:101:2)(1:L1:71:2)(1:L1:70:)(1:L1:10:)(1:L1:11:6)(1:L1:31:6)(1:L1:31:9)(1:L1:11:9)(1:L1:12:15)(1:L1:72:15)(1:L1:72:13)(1:L2:102:13)(1:L2:102:15)(1:L2:162:15)(1:L2:161:9)(1:L2:141:9)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:22:140:0:)(1:L1:62:14)(1:L1:62:13)(1:L1:32:13)(1:L1:32:10)(1:L1:22:10)(1:F2:152:140:0:)(1:L2:152:10)(1:L2:142:10)(1:L2:142:13)(1:L2:112:13)(1:L2:112:14)(1:F2:151:10:0:)(1:L2:111:1)(1:L2:111:2)(1:L2:141:2)(1:L2:141:5)(1:L2:151:5)(1:F1:61:10:1:1)(1:L1:61:2)(1:L1:31:2)(1:L1:31:5)(1:L1:21:5)(1:L1:21:1)(1:L1:61:1)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F2:142:130:1:1)(1:L1:32:13)(1:L1:31:2)(1:L2:141:2)(1:L2:142:13)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:82:120:1:1)(1:L1:42:12)(1:L1:41:8)(1:L1:81:8)(1:L1:82:12)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:131:70:1:1)(1:L1:91:7)(1:L1:91:3)(1:L2:131:3)(1:L2:131:7)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:132:120:1:1)(1:L1:92:12)(1:L1:91:8)(1:L2:131:8)(1:L2:132:12)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:81:70:1:1)(1:L1:41:7)(1:L1:41:3)(1:L1:81:3)(1:L1:81:7)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:71:60:1:1)(1:L1:51:6)(1:L1:51:4)(1:L1:71:4)(1:L1:71:6)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:121:60:1:1)(1:L2:101:6)(1:L2:101:4)(1:L2:121:4)(1:L2:121:6)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:72:110:1:1)(1:L1:52:11)(1:L1:51:9)(1:L1:71:9)(1:L1:72:11)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:122:110:1:1)(1:L2:102:11)(1:L2:101:9)(1:L2:121:9)(1:L2:122:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Serves the "GrayDark" key. It is the third loader that GetThemeImages pairs with a key.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        // The literal is passed straight through as a .NET string; this method does no encoding or
        // trimming of its own before the call.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F2:141:90:1:1)(1:L2:141:6)(1:L2:161:6)(1:L2:160:)(1:L2:100:)(1:L2:101:2)(1:L1:71:2)(1:L1:70:)(1:L1:10:)(1:L1:11:6)(1:L1:31:6)(1:L1:31:9)(1:L1:11:9)(1:L1:12:15)(1:L1:72:15)(1:L1:72:13)(1:L2:102:13)(1:L2:102:15)(1:L2:162:15)(1:L2:161:9)(1:L2:141:9)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:22:140:0:)(1:L1:62:14)(1:L1:62:13)(1:L1:32:13)(1:L1:32:10)(1:L1:22:10)(1:F2:152:140:0:)(1:L2:152:10)(1:L2:142:10)(1:L2:142:13)(1:L2:112:13)(1:L2:112:14)(1:F2:151:10:0:)(1:L2:111:1)(1:L2:111:2)(1:L2:141:2)(1:L2:141:5)(1:L2:151:5)(1:F1:61:10:1:1)(1:L1:61:2)(1:L1:31:2)(1:L1:31:5)(1:L1:21:5)(1:L1:21:1)(1:L1:61:1)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F2:142:130:1:1)(1:L1:32:13)(1:L1:31:2)(1:L2:141:2)(1:L2:142:13)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:82:120:1:1)(1:L1:42:12)(1:L1:41:8)(1:L1:81:8)(1:L1:82:12)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:131:70:1:1)(1:L1:91:7)(1:L1:91:3)(1:L2:131:3)(1:L2:131:7)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:132:120:1:1)(1:L1:92:12)(1:L1:91:8)(1:L2:131:8)(1:L2:132:12)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:81:70:1:1)(1:L1:41:7)(1:L1:41:3)(1:L1:81:3)(1:L1:81:7)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:71:60:1:1)(1:L1:51:6)(1:L1:51:4)(1:L1:71:4)(1:L1:71:6)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F2:121:60:1:1)(1:L2:101:6)(1:L2:101:4)(1:L2:121:4)(1:L2:121:6)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:72:110:1:1)(1:L1:52:11)(1:L1:51:9)(1:L1:71:9)(1:L1:72:11)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F2:122:110:1:1)(1:L2:102:11)(1:L2:101:9)(1:L2:121:9)(1:L2:122:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Static field with no static constructor in the class, so it is initialized at or before
      /// the first access to a static field of Aggregation. The typeof argument names this same
      /// nested class. Copying the line into another icon class without changing the type would
      /// pass Aggregation's Type instead of that class's own.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.Aggregation));

      /// <summary>
      /// Returns a fresh three-element array on every call, pairing theme key strings with loader
      /// delegates bound to this instance. The keys are plain literals repeated in every class, so
      /// they stay consistent only while each copy is spelled identically.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // Load_Color, Load_Gray and Load_GrayDark are converted to delegates here rather than
        // invoked. Building this array therefore parses none of the three literals; each parse
        // happens only when the receiver calls a delegate.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }

    /// <summary>
    /// Second of the six icon classes, laid out exactly like Aggregation above. Nothing is
    /// inherited from or shared with Aggregation; the two classes only repeat the same structure.
    /// </summary>
    [CompiledIconCs]
    public sealed class GroupingFolder : CompiledIconCsClass
    {
      /// <summary>
      /// Loader for this class's "Color" entry. It keeps no result, so a consumer that wants to
      /// avoid repeated parsing must hold on to the returned TiImage itself.
      /// </summary>
      public TiImage Load_Color()
      {
        // The literal is the single argument. The three GroupingFolder literals are independent
        // constants, so editing one theme's string leaves the other two untouched.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:1:11:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(6:Linear(5:Start23:0.5,0.00164285714285714)(3:End21:0.5,0.995642857142857)(5:Stops9:#FFC28C210:9:#FF6349331:1)))(8:Segments(1:F1:12:151:11:1)(1:L1:11:3)(1:L5:7.5861:3)(1:L5:9.5861:1)(1:L2:161:1)(1:L2:162:15)(1:L1:12:15)))(4:Path(4:Fill(6:Linear(5:Start23:0.5,0.00166666666666668)(3:End21:0.5,0.995666666666667)(5:Stops9:#FFFFE9BD0:9:#FFD4A24C1:1)))(8:Segments(1:F2:152:141:11:1)(1:L2:151:2)(1:L2:101:2)(1:L1:81:4)(1:L1:21:4)(1:L1:22:14)(1:L2:152:14)))(4:Path(4:Fill(6:Linear(5:Start23:0.5,0.00169999999999998)(3:End10:0.5,0.9957)(5:Stops9:#FF8A47170:9:#FF945E201:1)))(8:Segments(1:F1:32:131:11:1)(1:L1:31:5)(1:L5:8.4141:5)(1:L6:10.4141:3)(1:L2:141:3)(1:L2:142:13)(1:L1:32:13)))(4:Path(4:Fill(6:Linear(5:Start9:0.5,0.024)(3:End20:0.5,1.00266666666667)(5:Stops9:#FFBEFFE50:9:#FFA7D7DF1:1)))(8:Segments(1:F1:41:61:11:1)(1:L1:71:6)(1:L1:71:9)(1:L1:41:9)))(4:Path(4:Fill(6:Linear(5:Start22:0.5,0.0209999999999999)(3:End5:0.5,1)(5:Stops9:#FF465B5E0:9:#FF1B75841:1)))(8:Segments(1:F1:51:71:11:1)(1:L1:61:7)(1:L1:61:8)(1:L1:51:8)))(4:Path(4:Fill(6:Linear(5:Start22:0.5,0.0239999999999996)(3:End20:0.5,1.00266666666667)(5:Stops9:#FFBEFFE50:9:#FFA7D7DF1:1)))(8:Segments(1:F1:71:91:11:1)(1:L2:101:9)(1:L2:102:12)(1:L1:72:12)))(4:Path(4:Fill(6:Linear(5:Start22:0.5,0.0210000000000008)(3:End5:0.5,1)(5:Stops9:#FF465B5E0:9:#FF1B75841:1)))(8:Segments(1:F1:82:101:11:1)(1:L1:92:10)(1:L1:92:11)(1:L1:82:11)))(4:Path(4:Fill(6:Linear(5:Start9:0.5,0.024)(3:End20:0.5,1.00266666666667)(5:Stops9:#FFBEFFE50:9:#FFA7D7DF1:1)))(8:Segments(1:F2:101:61:11:1)(1:L2:131:6)(1:L2:131:9)(1:L2:101:9)))(4:Path(4:Fill(6:Linear(5:Start22:0.5,0.0209999999999999)(3:End5:0.5,1)(5:Stops9:#FF465B5E0:9:#FF1B75841:1)))(8:Segments(1:F2:111:71:11:1)(1:L2:121:7)(1:L2:121:8)(1:L2:111:8))))(8:ClipMask)))");
      }

      /// <summary>
      /// Loader bound to the "Gray" key. Its signature matches Load_Color and Load_GrayDark, which
      /// lets all three convert to the same delegate parameter of ThemedIconThemeImage in
      /// GetThemeImages.
      /// </summary>
      public TiImage Load_Gray()
      {
        // As with every loader in this file, the body is a single return of the converter's
        // result. The method supplies no fallback image if conversion fails.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:1:11:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:12:151:11:1)(1:L1:11:3)(1:L5:7.5861:3)(1:L5:9.5861:1)(1:L2:161:1)(1:L2:162:15)(1:L1:12:15)))(4:Path(4:Fill(5:Solid9:#FFC7781A))(8:Segments(1:F2:152:141:11:1)(1:L2:151:2)(1:L2:101:2)(1:L1:81:4)(1:L1:21:4)(1:L1:22:14)(1:L2:152:14)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:32:131:11:1)(1:L1:31:5)(1:L5:8.4141:5)(1:L6:10.4141:3)(1:L2:141:3)(1:L2:142:13)(1:L1:32:13)))(4:Path(4:Fill(5:Solid9:#FF323232))(8:Segments(1:F1:41:61:11:1)(1:L1:71:6)(1:L1:71:9)(1:L1:41:9)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:51:71:11:1)(1:L1:61:7)(1:L1:61:8)(1:L1:51:8)))(4:Path(4:Fill(5:Solid9:#FF323232))(8:Segments(1:F1:71:91:11:1)(1:L2:101:9)(1:L2:102:12)(1:L1:72:12)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:82:101:11:1)(1:L1:92:10)(1:L1:92:11)(1:L1:82:11)))(4:Path(4:Fill(5:Solid9:#FF323232))(8:Segments(1:F2:101:61:11:1)(1:L2:131:6)(1:L2:131:9)(1:L2:101:9)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:111:71:11:1)(1:L2:121:7)(1:L2:121:8)(1:L2:111:8))))(8:ClipMask)))");
      }

      /// <summary>
      /// Loader for the "GrayDark" key, the third and last entry in this class's theme array.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        // The string is a compile-time constant, so its text cannot vary between calls. Only the
        // converter's handling of it decides whether repeated calls yield equal images.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:1:11:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF252525))(8:Segments(1:F1:12:151:11:1)(1:L1:11:3)(1:L5:7.5861:3)(1:L5:9.5861:1)(1:L2:161:1)(1:L2:162:15)(1:L1:12:15)))(4:Path(4:Fill(5:Solid9:#FFE9A755))(8:Segments(1:F2:152:141:11:1)(1:L2:151:2)(1:L2:101:2)(1:L1:81:4)(1:L1:21:4)(1:L1:22:14)(1:L2:152:14)))(4:Path(4:Fill(5:Solid9:#FF292929))(8:Segments(1:F1:32:131:11:1)(1:L1:31:5)(1:L5:8.4141:5)(1:L6:10.4141:3)(1:L2:141:3)(1:L2:142:13)(1:L1:32:13)))(4:Path(4:Fill(5:Solid9:#FFC4C4C4))(8:Segments(1:F1:41:61:11:1)(1:L1:71:6)(1:L1:71:9)(1:L1:41:9)))(4:Path(4:Fill(5:Solid9:#FF292929))(8:Segments(1:F1:51:71:11:1)(1:L1:61:7)(1:L1:61:8)(1:L1:51:8)))(4:Path(4:Fill(5:Solid9:#FFC4C4C4))(8:Segments(1:F1:71:91:11:1)(1:L2:101:9)(1:L2:102:12)(1:L1:72:12)))(4:Path(4:Fill(5:Solid9:#FF292929))(8:Segments(1:F1:82:101:11:1)(1:L1:92:10)(1:L1:92:11)(1:L1:82:11)))(4:Path(4:Fill(5:Solid9:#FFC4C4C4))(8:Segments(1:F2:101:61:11:1)(1:L2:131:6)(1:L2:131:9)(1:L2:101:9)))(4:Path(4:Fill(5:Solid9:#FF292929))(8:Segments(1:F2:111:71:11:1)(1:L2:121:7)(1:L2:121:8)(1:L2:111:8))))(8:ClipMask)))");
      }

      /// <summary>
      /// The fully qualified nested name is spelled out even inside the class. Renaming either the
      /// outer class or this nested class without updating this expression makes compilation fail.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.GroupingFolder));

      /// <summary>
      /// Override of the base-class member that exposes this icon's themes. It allocates a new
      /// array and three ThemedIconThemeImage objects on every call and keeps no field that caches
      /// them.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // Order is "Color", then "Gray", then "GrayDark", each paired with the loader of the
        // matching name. All three loaders share one signature, so swapping two delegates here
        // would pair a key with another key's literal without any compile-time error.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }

    /// <summary>
    /// Third icon class. Everything that differs between it and its siblings lies in the three
    /// string literals and the type named in Id; the C# around them is otherwise identical.
    /// </summary>
    [CompiledIconCs]
    public sealed class GroupingNamespace : CompiledIconCsClass
    {
      /// <summary>
      /// An instance method, not a static one. GetThemeImages can therefore reference it as
      /// Load_Color, and the resulting delegate carries this GroupingNamespace object as its
      /// target.
      /// </summary>
      public TiImage Load_Color()
      {
        // Single call, single return: the TiImage comes straight from TiImageConverter and is not
        // wrapped or adjusted in this method.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF495E00))(8:Segments(1:F1:42:150:0:)(1:C1:12:1118:2.96200000000000332:151:118:14.164000000000001)(1:L1:118:9.4140000000000015)(1:L0:18:8.4140000000000015)(1:L0:18:6.5859999999999985)(1:L1:118:5.5859999999999985)(1:L1:11:4)(1:C1:40:1:119:0.8359999999999985218:2.96200000000000330:)(1:L1:50:)(1:L1:51:3)(1:L18:4.17600000000000191:3)(1:C1:41:417:4.11799999999999518:3.09600000000000361:417:3.367999999999995)(1:L1:42:11)(1:C18:4.17600000000000192:121:418:11.63200000000000517:4.11799999999999518:11.903999999999996)(1:L1:52:12)(1:L1:52:15)(1:F2:112:150:1:1)(1:L2:112:12)(1:L18:11.8239999999999982:12)(1:C2:122:1118:11.88200000000000518:11.9039999999999962:1218:11.632000000000005)(1:L2:121:4)(1:C18:11.8239999999999981:32:1217:3.36799999999999518:11.88200000000000518:3.0960000000000036)(1:L2:111:3)(1:L2:110:)(1:L2:120:)(1:C2:151:418:13.0379999999999970:2:1519:0.83599999999999852)(1:L2:1518:5.5859999999999985)(1:L2:1618:6.5859999999999985)(1:L2:1618:8.4140000000000015)(1:L2:1518:9.4140000000000015)(1:L2:152:11)(1:C2:122:152:1518:14.16400000000000118:13.0379999999999972:15)(1:L2:112:15)))(4:Path(4:Fill(6:Linear(5:Start20:0.499999,2.34751E-06)(3:End10:0.499999,1)(5:Stops9:#FFE9FF5E0:9:#FFC0DD001:1)))(8:Segments(1:F2:121:20:0:)(1:C2:131:42:121:22:131:2)(1:L2:131:6)(1:L2:131:7)(1:L2:141:7)(1:L2:141:8)(1:L2:131:8)(1:L2:131:9)(1:L2:132:11)(1:C2:122:132:132:132:122:13)(1:L2:122:14)(1:C2:142:112:122:142:142:14)(1:L2:141:9)(1:L2:151:8)(1:L2:151:7)(1:L2:141:6)(1:L2:141:4)(1:C2:121:12:141:12:121:1)(1:L2:121:1)(1:F1:21:40:1:1)(1:L1:21:6)(1:L1:11:7)(1:L1:11:8)(1:L1:21:9)(1:L1:22:11)(1:C1:42:141:22:141:42:14)(1:L1:42:13)(1:C1:32:111:42:131:32:13)(1:L1:31:9)(1:L1:31:8)(1:L1:21:8)(1:L1:21:7)(1:L1:31:7)(1:L1:31:6)(1:L1:31:4)(1:C1:41:21:31:21:41:2)(1:L1:41:1)(1:C1:21:41:41:11:21:1)))(4:Path(4:Fill(6:Linear(5:Start18:0.499998,0.0209947)(3:End16:0.499998,1.00006)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:41:20:1:1)(1:L1:41:7)(1:L1:81:7)(1:L1:81:8)(1:L1:41:8)(1:L1:42:13)(1:L1:92:13)(1:L1:92:10)(1:L2:132:10)(1:L2:131:5)(1:L1:91:5)(1:L1:91:2)(1:L1:41:2)))(4:Path(4:Fill(6:Linear(5:Start17:0.49983,0.0241872)(3:End14:0.49983,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F1:51:60:1:1)(1:L18:8.00100000000000481:6)(1:L18:8.001000000000004818:2.9989999999999952)(1:L1:518:2.9989999999999952)(1:L1:51:6)))(4:Path(4:Fill(6:Linear(5:Start18:0.499489,0.0210266)(3:End16:0.499489,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:61:50:1:1)(1:L18:7.00100000000000481:5)(1:L18:7.00100000000000481:4)(1:L1:61:4)(1:L1:61:5)))(4:Path(4:Fill(6:Linear(5:Start18:0.499995,0.0238597)(3:End15:0.499995,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F1:91:90:1:1)(1:L2:121:9)(1:L2:121:6)(1:L1:91:6)(1:L1:91:9)))(4:Path(4:Fill(6:Linear(5:Start18:0.499985,0.0210266)(3:End16:0.499985,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F2:101:80:1:1)(1:L2:111:8)(1:L2:111:7)(1:L2:101:7)(1:L2:101:8)))(4:Path(4:Fill(6:Linear(5:Start17:0.49983,0.0238597)(3:End14:0.49983,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F1:52:120:1:1)(1:L18:8.00100000000000482:12)(1:L18:8.00100000000000481:9)(1:L1:51:9)(1:L1:52:12)))(4:Path(4:Fill(6:Linear(5:Start18:0.499489,0.0210266)(3:End16:0.499489,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:62:110:1:1)(1:L18:7.00100000000000482:11)(1:L18:7.00100000000000482:10)(1:L1:62:10)(1:L1:62:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Gray-theme loader for this class. Within this file only GetThemeImages references it, but
      /// it is public, so code holding an instance can call it directly to get the image without
      /// the theme array.
      /// </summary>
      public TiImage Load_Gray()
      {
        // Parses on demand. A caller invoking this in a loop pays the full parse each time,
        // because no lazy field or static cache stands between the call and the converter.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:42:150:0:)(1:C1:12:1118:2.96200000000000332:151:118:14.164000000000001)(1:L1:118:9.4140000000000015)(1:L0:18:8.4140000000000015)(1:L0:18:6.5859999999999985)(1:L1:118:5.5859999999999985)(1:L1:11:4)(1:C1:40:1:119:0.8359999999999985218:2.96200000000000330:)(1:L1:50:)(1:L1:51:3)(1:L18:4.17600000000000191:3)(1:C1:41:418:4.118000000000002118:3.09600000000000361:417:3.367999999999995)(1:L1:42:11)(1:C18:4.17600000000000192:121:418:11.63200000000000518:4.118000000000002118:11.903999999999996)(1:L1:52:12)(1:L1:52:15)(1:F2:112:150:1:1)(1:L2:112:12)(1:L18:11.8239999999999982:12)(1:C2:122:1118:11.88199999999999818:11.9039999999999962:1218:11.632000000000005)(1:L2:121:4)(1:C18:11.8239999999999981:32:1217:3.36799999999999518:11.88199999999999818:3.0960000000000036)(1:L2:111:3)(1:L2:110:)(1:L2:120:)(1:C2:151:418:13.0379999999999970:2:1519:0.83599999999999852)(1:L2:1518:5.5859999999999985)(1:L2:1618:6.5859999999999985)(1:L2:1618:8.4140000000000015)(1:L2:1518:9.4140000000000015)(1:L2:152:11)(1:C2:122:152:1518:14.16400000000000118:13.0379999999999972:15)(1:L2:112:15)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:131:80:0:)(1:L2:131:9)(1:L2:132:11)(1:C2:122:132:132:132:122:13)(1:L2:122:14)(1:C2:142:112:122:142:142:14)(1:L2:141:9)(1:L2:151:8)(1:L2:151:7)(1:L2:141:6)(1:L2:141:4)(1:C2:121:12:141:12:121:1)(1:L2:121:2)(1:C2:131:42:121:22:131:2)(1:L2:131:6)(1:L2:131:7)(1:L2:141:7)(1:L2:141:8)(1:F1:21:70:1:1)(1:L1:21:8)(1:L1:31:8)(1:L1:31:9)(1:L1:32:11)(1:C1:42:131:32:131:42:13)(1:L1:42:14)(1:C1:22:111:42:141:22:14)(1:L1:21:9)(1:L1:11:8)(1:L1:11:7)(1:L1:21:6)(1:L1:21:4)(1:C1:41:11:21:11:41:1)(1:L1:41:2)(1:C1:31:41:41:21:31:2)(1:L1:31:6)(1:L1:31:7)(1:L1:21:7)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F2:131:50:1:1)(1:L1:91:5)(1:L1:91:2)(1:L1:41:2)(1:L1:41:7)(1:L1:81:7)(1:L1:81:8)(1:L1:41:8)(1:L1:42:13)(1:L1:92:13)(1:L1:92:10)(1:L2:132:10)(1:L2:131:5)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:81:60:1:1)(1:L1:51:6)(1:L1:51:3)(1:L1:81:3)(1:L1:81:6)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:71:50:1:1)(1:L1:61:5)(1:L1:61:4)(1:L1:71:4)(1:L1:71:5)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:121:90:1:1)(1:L1:91:9)(1:L1:91:6)(1:L2:121:6)(1:L2:121:9)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:111:80:1:1)(1:L2:101:8)(1:L2:101:7)(1:L2:111:7)(1:L2:111:8)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:82:120:1:1)(1:L1:52:12)(1:L1:51:9)(1:L1:81:9)(1:L1:82:12)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:72:110:1:1)(1:L1:62:11)(1:L1:62:10)(1:L1:72:10)(1:L1:72:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// GrayDark-theme loader, paired with the "GrayDark" key string in GetThemeImages.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        // This literal and the Gray literal above are separate constants; changing one does not
        // change the other.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:42:150:0:)(1:C1:12:1118:2.96200000000000332:151:118:14.164000000000001)(1:L1:118:9.4140000000000015)(1:L0:18:8.4140000000000015)(1:L0:18:6.5859999999999985)(1:L1:118:5.5859999999999985)(1:L1:11:4)(1:C1:40:1:119:0.8359999999999985218:2.96200000000000330:)(1:L1:50:)(1:L1:51:3)(1:L18:4.17600000000000191:3)(1:C1:41:417:4.11799999999999518:3.09600000000000361:417:3.367999999999995)(1:L1:42:11)(1:C18:4.17600000000000192:121:418:11.63200000000000517:4.11799999999999518:11.903999999999996)(1:L1:52:12)(1:L1:52:15)(1:F2:112:150:1:1)(1:L2:112:12)(1:L18:11.8239999999999982:12)(1:C2:122:1118:11.88200000000000518:11.9039999999999962:1218:11.632000000000005)(1:L2:121:4)(1:C18:11.8239999999999981:32:1217:3.36799999999999518:11.88200000000000518:3.0960000000000036)(1:L2:111:3)(1:L2:110:)(1:L2:120:)(1:C2:151:418:13.0379999999999970:2:1519:0.83599999999999852)(1:L2:1518:5.5859999999999985)(1:L2:1618:6.5859999999999985)(1:L2:1618:8.4140000000000015)(1:L2:1518:9.4140000000000015)(1:L2:152:11)(1:C2:122:152:1518:14.16400000000000118:13.0379999999999972:15)(1:L2:112:15)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:131:80:0:)(1:L2:131:9)(1:L2:132:11)(1:C2:122:132:132:132:122:13)(1:L2:122:14)(1:C2:142:112:122:142:142:14)(1:L2:141:9)(1:L2:151:8)(1:L2:151:7)(1:L2:141:6)(1:L2:141:4)(1:C2:121:12:141:12:121:1)(1:L2:121:2)(1:C2:131:42:121:22:131:2)(1:L2:131:6)(1:L2:131:7)(1:L2:141:7)(1:L2:141:8)(1:F1:21:70:1:1)(1:L1:21:8)(1:L1:31:8)(1:L1:31:9)(1:L1:32:11)(1:C1:42:131:32:131:42:13)(1:L1:42:14)(1:C1:22:111:42:141:22:14)(1:L1:21:9)(1:L1:11:8)(1:L1:11:7)(1:L1:21:6)(1:L1:21:4)(1:C1:41:11:21:11:41:1)(1:L1:41:2)(1:C1:31:41:41:21:31:2)(1:L1:31:6)(1:L1:31:7)(1:L1:21:7)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F2:131:50:1:1)(1:L1:91:5)(1:L1:91:2)(1:L1:41:2)(1:L1:41:7)(1:L1:81:7)(1:L1:81:8)(1:L1:41:8)(1:L1:42:13)(1:L1:92:13)(1:L1:92:10)(1:L2:132:10)(1:L2:131:5)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:81:60:1:1)(1:L1:51:6)(1:L1:51:3)(1:L1:81:3)(1:L1:81:6)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:71:50:1:1)(1:L1:61:5)(1:L1:61:4)(1:L1:71:4)(1:L1:71:5)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:121:90:1:1)(1:L1:91:9)(1:L1:91:6)(1:L2:121:6)(1:L2:121:9)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F2:111:80:1:1)(1:L2:101:8)(1:L2:101:7)(1:L2:111:7)(1:L2:111:8)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:82:120:1:1)(1:L1:52:12)(1:L1:51:9)(1:L1:81:9)(1:L1:82:12)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:72:110:1:1)(1:L1:62:11)(1:L1:62:10)(1:L1:72:10)(1:L1:72:11))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Declared as JetBrains.UI.Icons.IconId but initialized with a CompiledIconCsId, so callers
      /// see it only through the IconId type. The constructor argument is this nested class's Type,
      /// following the same pattern as every sibling.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.GroupingNamespace));

      /// <summary>
      /// Same override shape as the siblings: it takes no parameters, reads no fields and returns
      /// the theme array.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // Three entries, one per loader in this class. The array lists them by hand, so a loader
        // left out of it would not be returned by this method.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }

    /// <summary>
    /// Fourth icon class. Apart from the class name, only the Id's typeof argument and the literals
    /// set it apart from the other five.
    /// </summary>
    [CompiledIconCs]
    public sealed class GroupingNone : CompiledIconCsClass
    {
      /// <summary>
      /// Color loader for GroupingNone. It takes no arguments and reads no state, so its result
      /// depends only on the fixed literal and the converter.
      /// </summary>
      public TiImage Load_Color()
      {
        // The whole image description goes to the converter as one ASCII string argument; no size,
        // theme name or other data is passed with it.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(6:Linear(5:Start18:0.499997,0.0209962)(3:End16:0.499997,1.00005)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:71:70:1:1)(1:L1:21:7)(1:L1:21:2)(1:L1:71:2)(1:L1:71:7)))(4:Path(4:Fill(6:Linear(5:Start18:0.499995,0.0238649)(3:End15:0.499995,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F1:61:60:1:1)(1:L1:31:6)(1:L1:31:3)(1:L1:61:3)(1:L1:61:6)))(4:Path(4:Fill(6:Linear(5:Start18:0.499985,0.0210266)(3:End16:0.499985,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:41:50:1:1)(1:L1:51:5)(1:L1:51:4)(1:L1:41:4)(1:L1:41:5)))(4:Path(4:Fill(6:Linear(5:Start18:0.499997,0.0209962)(3:End16:0.499997,1.00005)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F2:141:70:1:1)(1:L1:91:7)(1:L1:91:2)(1:L2:141:2)(1:L2:141:7)))(4:Path(4:Fill(6:Linear(5:Start18:0.499995,0.0238649)(3:End15:0.499995,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F2:131:60:1:1)(1:L2:101:6)(1:L2:101:3)(1:L2:131:3)(1:L2:131:6)))(4:Path(4:Fill(6:Linear(5:Start18:0.499985,0.0210266)(3:End16:0.499985,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F2:111:50:1:1)(1:L2:121:5)(1:L2:121:4)(1:L2:111:4)(1:L2:111:5)))(4:Path(4:Fill(6:Linear(5:Start18:0.499997,0.0209961)(3:End16:0.499997,1.00006)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:72:140:1:1)(1:L1:22:14)(1:L1:21:9)(1:L1:71:9)(1:L1:72:14)))(4:Path(4:Fill(6:Linear(5:Start18:0.499995,0.0238597)(3:End15:0.499995,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F1:62:130:1:1)(1:L1:32:13)(1:L1:32:10)(1:L1:62:10)(1:L1:62:13)))(4:Path(4:Fill(6:Linear(5:Start18:0.499985,0.0210266)(3:End16:0.499985,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F1:42:120:1:1)(1:L1:52:12)(1:L1:52:11)(1:L1:42:11)(1:L1:42:12)))(4:Path(4:Fill(6:Linear(5:Start18:0.499997,0.0209961)(3:End16:0.499997,1.00006)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F2:142:140:1:1)(1:L1:92:14)(1:L1:91:9)(1:L2:141:9)(1:L2:142:14)))(4:Path(4:Fill(6:Linear(5:Start18:0.499995,0.0238597)(3:End15:0.499995,1.0028)(5:Stops9:#FFBFFFE60:9:#FFA8D7DF1:1)))(8:Segments(1:F2:132:130:1:1)(1:L2:102:13)(1:L2:102:10)(1:L2:132:10)(1:L2:132:13)))(4:Path(4:Fill(6:Linear(5:Start18:0.499985,0.0210266)(3:End16:0.499985,1.00009)(5:Stops9:#FF465B5D0:9:#FF1A75851:1)))(8:Segments(1:F2:112:120:1:1)(1:L2:122:12)(1:L2:122:11)(1:L2:112:11)(1:L2:112:12))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Gray loader. In this file it is reached only through the delegate created in
      /// GetThemeImages.
      /// </summary>
      public TiImage Load_Gray()
      {
        // No try/catch surrounds the conversion. A failure surfaces when the delegate is invoked,
        // not when GetThemeImages builds the array.
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:71:70:1:1)(1:L1:21:7)(1:L1:21:2)(1:L1:71:2)(1:L1:71:7)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:61:60:1:1)(1:L1:31:6)(1:L1:31:3)(1:L1:61:3)(1:L1:61:6)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:41:50:1:1)(1:L1:51:5)(1:L1:51:4)(1:L1:41:4)(1:L1:41:5)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F2:141:70:1:1)(1:L1:91:7)(1:L1:91:2)(1:L2:141:2)(1:L2:141:7)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:131:60:1:1)(1:L2:101:6)(1:L2:101:3)(1:L2:131:3)(1:L2:131:6)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:111:50:1:1)(1:L2:121:5)(1:L2:121:4)(1:L2:111:4)(1:L2:111:5)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:72:140:1:1)(1:L1:22:14)(1:L1:21:9)(1:L1:71:9)(1:L1:72:14)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:62:130:1:1)(1:L1:32:13)(1:L1:32:10)(1:L1:62:10)(1:L1:62:13)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F1:42:120:1:1)(1:L1:52:12)(1:L1:52:11)(1:L1:42:11)(1:L1:42:12)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F2:142:140:1:1)(1:L1:92:14)(1:L1:91:9)(1:L2:141:9)(1:L2:142:14)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:132:130:1:1)(1:L2:102:13)(1:L2:102:10)(1:L2:132:10)(1:L2:132:13)))(4:Path(4:Fill(5:Solid9:#FFEBEBEB))(8:Segments(1:F2:112:120:1:1)(1:L2:122:12)(1:L2:122:11)(1:L2:112:11)(1:L2:112:12))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// GrayDark loader for GroupingNone, completing the set of three that GetThemeImages pairs
      /// with its keys.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:71:70:1:1)(1:L1:21:7)(1:L1:21:2)(1:L1:71:2)(1:L1:71:7)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:61:60:1:1)(1:L1:31:6)(1:L1:31:3)(1:L1:61:3)(1:L1:61:6)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:41:50:1:1)(1:L1:51:5)(1:L1:51:4)(1:L1:41:4)(1:L1:41:5)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F2:141:70:1:1)(1:L1:91:7)(1:L1:91:2)(1:L2:141:2)(1:L2:141:7)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:131:60:1:1)(1:L2:101:6)(1:L2:101:3)(1:L2:131:3)(1:L2:131:6)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F2:111:50:1:1)(1:L2:121:5)(1:L2:121:4)(1:L2:111:4)(1:L2:111:5)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:72:140:1:1)(1:L1:22:14)(1:L1:21:9)(1:L1:71:9)(1:L1:72:14)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:62:130:1:1)(1:L1:32:13)(1:L1:32:10)(1:L1:62:10)(1:L1:62:13)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F1:42:120:1:1)(1:L1:52:12)(1:L1:52:11)(1:L1:42:11)(1:L1:42:12)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F2:142:140:1:1)(1:L1:92:14)(1:L1:91:9)(1:L2:141:9)(1:L2:142:14)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:132:130:1:1)(1:L2:102:13)(1:L2:102:10)(1:L2:132:10)(1:L2:132:13)))(4:Path(4:Fill(5:Solid9:#FF282828))(8:Segments(1:F2:112:120:1:1)(1:L2:122:12)(1:L2:122:11)(1:L2:112:11)(1:L2:112:12))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Initialized from typeof(FeaturesDiagrammingThemedIcons.GroupingNone). Because every class
      /// passes its own Type, the six Id fields are built from six different Type arguments.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.GroupingNone));

      /// <summary>
      /// The three delegates capture this instance as their target, which keeps it reachable for as
      /// long as the returned array is referenced.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // The key strings are repeated as literals in each class rather than taken from shared
        // constants. Renaming a key would need the same edit in all six arrays.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }

    /// <summary>
    /// Fifth icon class. The identifier Return is legal because C# keywords are lowercase; its
    /// members follow the same pattern as the earlier classes.
    /// </summary>
    [CompiledIconCs]
    public sealed class Return : CompiledIconCsClass
    {
      /// <summary>
      /// Color loader for Return. Like the others, it is an instance method whose only work is one
      /// converter call.
      /// </summary>
      public TiImage Load_Color()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(6:Linear(5:Start18:0.499999,0.0129787)(3:End16:0.499999,1.00009)(5:Stops9:#FF5672A10:9:#FF4159801:1)))(8:Segments(1:F1:81:10:1:1)(1:C1:31:617:5.2429999999999951:11:317:3.242999999999995)(1:L1:318:8.0860000000000127)(1:L18:1.91400000000000151:7)(1:L1:11:7)(1:L1:118:11.413999999999987)(1:L18:4.58599999999999852:15)(1:L18:5.41400000000000152:15)(1:L1:918:11.413999999999987)(1:L1:91:7)(1:L18:8.08599999999999851:7)(1:L1:718:8.0860000000000127)(1:L1:73:6.5)(1:C3:8.51:51:718:5.673000000000001818:7.67300000000000181:5)(1:L3:8.51:5)(1:C2:103:6.518:9.32699999999999821:52:1018:5.6730000000000018)(1:L2:102:14)(1:L2:142:14)(1:L2:141:6)(1:C1:91:12:1417:3.24299999999999518:11.7570000000000051:1)(1:L1:81:1)))(4:Path(4:Fill(6:Linear(5:Start18:0.499999,0.0413462)(3:End16:0.499999,1.01685)(5:Stops9:#FF8CD4FF0:9:#FF21A1FF19:0.993865013122558599:#FF21A1FF1:1)))(8:Segments(1:F1:81:20:1:1)(1:C1:41:618:5.79099999999999681:21:418:3.7909999999999968)(1:L1:44:10.5)(1:L1:23:8.5)(1:L1:22:11)(1:L1:52:14)(1:L1:82:11)(1:L1:83:8.5)(1:L1:64:10.5)(1:L1:63:6.5)(1:C3:8.51:41:618:5.11900000000002825:7.1191:4)(1:L3:8.51:4)(1:C2:113:6.55:9.8811:42:1118:5.1190000000000282)(1:L2:112:13)(1:L2:132:13)(1:L2:131:6)(1:C1:91:22:1318:3.790999999999996818:11.2090000000000031:2)(1:L1:81:2))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Gray loader. Its literal is not computed from the Color literal at run time; each theme's
      /// image is stored whole as its own constant.
      /// </summary>
      public TiImage Load_Gray()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:91:10:1:1)(1:L1:81:1)(1:C1:31:618:5.24299999999999861:11:317:3.242999999999995)(1:L1:318:8.0860000000000127)(1:L18:1.91400000000000151:7)(1:L1:11:7)(1:L1:118:11.413999999999987)(1:L18:4.58599999999999852:15)(1:L18:5.41400000000000152:15)(1:L1:918:11.413999999999987)(1:L1:91:7)(1:L18:8.08599999999999851:7)(1:L1:718:8.0860000000000127)(1:L1:73:6.5)(1:C3:8.51:51:718:5.673000000000001818:7.67299999999999831:5)(1:C2:103:6.518:9.32700000000000171:52:1018:5.6730000000000018)(1:L2:102:14)(1:L2:142:14)(1:L2:141:6)(1:C1:91:12:1417:3.24299999999999518:11.7570000000000011:1)))(4:Path(4:Fill(5:Solid9:#FF00529C))(8:Segments(1:F1:44:10.50:1:1)(1:L1:41:6)(1:C1:81:21:418:3.79099999999999685:5.7911:2)(1:L1:91:2)(1:C2:131:66:11.2091:22:1318:3.7909999999999968)(1:L2:132:13)(1:L2:112:13)(1:L2:113:6.5)(1:C3:8.51:42:1118:5.11900000000002825:9.8811:4)(1:C1:63:6.55:7.1191:41:618:5.1190000000000282)(1:L1:64:10.5)(1:L1:83:8.5)(1:L1:82:11)(1:L1:52:14)(1:L1:22:11)(1:L1:23:8.5)(1:L1:44:10.5))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// GrayDark loader for Return, the third delegate target in its theme array.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:91:10:1:1)(1:L1:81:1)(1:C1:31:618:5.24300000000000211:11:317:3.242999999999995)(1:L1:318:8.0860000000000127)(1:L18:1.91400000000000151:7)(1:L1:11:7)(1:L1:118:11.413999999999987)(1:L18:4.58599999999999852:15)(1:L18:5.41400000000000152:15)(1:L1:918:11.413999999999987)(1:L1:91:7)(1:L18:8.08599999999999851:7)(1:L1:718:8.0860000000000127)(1:L1:73:6.5)(1:C3:8.51:51:718:5.673000000000001818:7.67300000000000181:5)(1:C2:103:6.518:9.32699999999999821:52:1018:5.6730000000000018)(1:L2:102:14)(1:L2:142:14)(1:L2:141:6)(1:C1:91:12:1417:3.24299999999999518:11.7569999999999981:1)))(4:Path(4:Fill(5:Solid9:#FF7CBDFF))(8:Segments(1:F1:44:10.50:1:1)(1:L1:41:6)(1:C1:81:21:418:3.790999999999996818:5.79099999999999681:2)(1:L1:91:2)(1:C2:131:618:11.2090000000000031:22:1318:3.7909999999999968)(1:L2:132:13)(1:L2:112:13)(1:L2:113:6.5)(1:C3:8.51:42:1118:5.11900000000002825:9.8811:4)(1:C1:63:6.55:7.1191:41:618:5.1190000000000282)(1:L1:64:10.5)(1:L1:83:8.5)(1:L1:82:11)(1:L1:52:14)(1:L1:22:11)(1:L1:23:8.5)(1:L1:44:10.5))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Id for Return. Static field initializers run at or before the first access to a static
      /// field of this class, so reading Return.Id constructs it without ever creating a Return
      /// instance.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.Return));

      /// <summary>
      /// Creates the three pairs on demand. Two calls return two distinct arrays, so a caller
      /// comparing arrays by reference will not see them as equal.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // Each ThemedIconThemeImage takes a theme key and a loader. With six classes of three
        // entries each, the file defines eighteen such pairs and eighteen loader methods.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }

    /// <summary>
    /// Sixth and last icon class, with the same layout. It brings the container to six Id fields
    /// and eighteen loaders.
    /// </summary>
    [CompiledIconCs]
    public sealed class TypeLayout : CompiledIconCsClass
    {
      /// <summary>
      /// Color loader for TypeLayout. Like the other loaders it takes no parameters and returns a
      /// TiImage.
      /// </summary>
      public TiImage Load_Color()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(6:Linear(5:Start19:0.499999,1.2207E-05)(3:End16:0.499999,1.00001)(5:Stops9:#FF6E4D000:9:#FF422D001:1)))(8:Segments(1:F1:11:10:1:1)(1:L1:91:1)(1:L1:91:6)(1:L1:11:6)(1:L1:11:1)))(4:Path(4:Fill(6:Linear(5:Start14:0.5,1.2207E-05)(3:End11:0.5,1.00001)(5:Stops9:#FF7208720:9:#FF540A541:1)))(8:Segments(1:F1:81:10:1:1)(1:L2:161:1)(1:L2:161:6)(1:L1:81:6)(1:L1:81:1)))(4:Path(4:Fill(5:Solid9:#FF324A63))(8:Segments(1:F1:51:50:1:1)(1:L2:121:5)(1:L2:122:15)(1:L1:52:15)(1:L1:51:5)))(4:Path(4:Fill(6:Linear(5:Start20:0.499999,2.03451E-05)(3:End16:0.499999,1.00002)(5:Stops9:#FFF6DF850:9:#FFEDB62A1:1)))(8:Segments(1:F1:81:50:1:1)(1:L1:21:5)(1:L1:21:2)(1:L1:81:2)(1:L1:81:5)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,2.03451E-05)(3:End11:0.5,1.00002)(5:Stops9:#FFEBACF60:9:#FFDA6EDB1:1)))(8:Segments(1:F2:151:50:1:1)(1:L1:91:5)(1:L1:91:2)(1:L2:151:2)(1:L2:151:5)))(4:Path(4:Fill(6:Linear(5:Start15:0.5,7.62939E-06)(3:End5:0.5,1)(5:Stops9:#FF9CCDFD0:9:#FF5D9AD81:1)))(8:Segments(1:F2:112:140:1:1)(1:L1:62:14)(1:L1:61:6)(1:L2:111:6)(1:L2:112:14)))(4:Path(4:Fill(5:Solid9:#FFFFFFFF))(8:Segments(1:F1:71:60:1:1)(1:L1:81:6)(1:L1:81:5)(1:L1:71:5)(1:L1:71:6)))(4:Path(4:Fill(5:Solid9:#FFFFFFFF))(8:Segments(1:F1:91:60:1:1)(1:L2:101:6)(1:L2:101:5)(1:L1:91:5)(1:L1:91:6))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Gray loader for TypeLayout, referenced by GetThemeImages under the "Gray" key.
      /// </summary>
      public TiImage Load_Gray()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:11:10:1:1)(1:L1:91:1)(1:L1:91:6)(1:L1:11:6)(1:L1:11:1)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:81:10:1:1)(1:L2:161:1)(1:L2:161:6)(1:L1:81:6)(1:L1:81:1)))(4:Path(4:Fill(5:Solid9:#FFF4F4F4))(8:Segments(1:F1:51:50:1:1)(1:L2:121:5)(1:L2:122:15)(1:L1:52:15)(1:L1:51:5)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:81:50:1:1)(1:L1:21:5)(1:L1:21:2)(1:L1:81:2)(1:L1:81:5)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:151:50:1:1)(1:L1:91:5)(1:L1:91:2)(1:L2:151:2)(1:L2:151:5)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F2:112:140:1:1)(1:L1:62:14)(1:L1:61:6)(1:L2:111:6)(1:L2:112:14)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:71:60:1:1)(1:L1:81:6)(1:L1:81:5)(1:L1:71:5)(1:L1:71:6)))(4:Path(4:Fill(5:Solid9:#FF313131))(8:Segments(1:F1:91:60:1:1)(1:L2:101:6)(1:L2:101:5)(1:L1:91:5)(1:L1:91:6))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// GrayDark loader for TypeLayout. It does no work beyond the single conversion call.
      /// </summary>
      public TiImage Load_GrayDark()
      {
        return TiImageConverter.FromCanonicalSExpressionAsciiString("(7:TiImage2:v1(6:Vector(4:Size5:16,16)(7:Drawing(4:Path(4:Fill(5:Solid9:#00FFFFFF))(8:Segments(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:11:10:1:1)(1:L1:91:1)(1:L1:91:6)(1:L1:11:6)(1:L1:11:1)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:81:10:1:1)(1:L2:161:1)(1:L2:161:6)(1:L1:81:6)(1:L1:81:1)))(4:Path(4:Fill(5:Solid9:#FF242424))(8:Segments(1:F1:51:50:1:1)(1:L2:121:5)(1:L2:122:15)(1:L1:52:15)(1:L1:51:5)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:81:50:1:1)(1:L1:21:5)(1:L1:21:2)(1:L1:81:2)(1:L1:81:5)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:151:50:1:1)(1:L1:91:5)(1:L1:91:2)(1:L2:151:2)(1:L2:151:5)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F2:112:140:1:1)(1:L1:62:14)(1:L1:61:6)(1:L2:111:6)(1:L2:112:14)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:91:60:1:1)(1:L2:101:6)(1:L2:101:5)(1:L1:91:5)(1:L1:91:6)))(4:Path(4:Fill(5:Solid9:#FFC3C3C3))(8:Segments(1:F1:71:60:1:1)(1:L1:81:6)(1:L1:81:5)(1:L1:71:5)(1:L1:71:6))))(8:ClipMask(1:F0:0:0:1:1)(1:L2:160:)(1:L2:162:16)(1:L0:2:16))))");
      }

      /// <summary>
      /// Id built from typeof(FeaturesDiagrammingThemedIcons.TypeLayout). This is the only place
      /// the class refers to its own Type.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new JetBrains.Application.Icons.CompiledIconsCs.CompiledIconCsId(typeof(FeaturesDiagrammingThemedIcons.TypeLayout));

      /// <summary>
      /// Final GetThemeImages override in the file. Its keys and their order match those of the
      /// other five classes exactly.
      /// </summary>
      public override CompiledIconCsIdOwner.ThemedIconThemeImage[] GetThemeImages()
      {
        // The literal key strings and the loader names must be kept in step by hand: the compiler
        // checks that each Load_ name exists, but not that it matches the key beside it.
        return new[]
        {
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Color", Load_Color), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("Gray", Load_Gray), 
          new CompiledIconCsIdOwner.ThemedIconThemeImage("GrayDark", Load_GrayDark)
        };
      }
    }
  }
}
