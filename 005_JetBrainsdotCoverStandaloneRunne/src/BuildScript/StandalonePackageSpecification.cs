/*
 * Gives the build system the packaging description of the standalone runner subplatform. The build
 * step first checks whether the subplatform's assemblies are among the source assemblies. If they
 * are not, it contributes nothing. If they are, it returns exactly one component carrying product
 * metadata, a host name, an empty zone activation list and the vector icon defined at the bottom.
 * The subplatform name field is used both for the presence check and for the component, so the two
 * refer to the same subplatform, and the icon constant is plain XAML text passed into the metadata
 * as is.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Compile;
using JetBrains.Application.BuildScript.PackageSpecification;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Build;
using JetBrains.dotCover.Shared.BuildScript;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.BuildScript
{
  /// <summary>
  /// Holds only static members, so the name, the build step and the icon are read without creating
  /// any instance.
  /// </summary>
  public static class StandalonePackageSpecification
  {
    /// <summary>
    /// This is a relative path with a backslash separator, parsed once when the type is
    /// initialized. Changing it changes both which sources the step looks for and the name under
    /// which the component is produced.
    /// </summary>
    [UsedImplicitly] public static readonly SubplatformName SubplatformName = new SubplatformName(RelativePath.Parse(@"dotCover\Standalone"));
    
    /// <summary>
    /// The build engine runs this step and supplies the source assembly set as the argument.
    /// UsedImplicitly tells code analysis that the method has no direct callers. The array result
    /// lets the step yield any number of components, and here it yields either zero or one.
    /// </summary>
    [BuildStep]
    [UsedImplicitly]
    public static SubplatformComponentForPackagingFast[] GetArtifacts(AllAssembliesOnSources allassSrc)
    {
      // When the subplatform is absent, the step returns an empty array rather than null, so
      // consumers that enumerate the result see no component instead of failing.
      if (!allassSrc.Has(SubplatformName))
        return EmptyArray.GetInstance<SubplatformComponentForPackagingFast>();
      
      // The product info fields are fixed strings and build constants, except BuildDate, which
      // reads the local clock when the step runs; two runs over the same sources therefore produce
      // metadata that differ in that field. SubscriptionCheckDate, Version and
      // VersionMarketingString come from constants defined elsewhere rather than from the clock.
      // Activates is a zero-length array, so this component switches on no zones of its own. Icon
      // is the constant below, passed as its whole XAML text.
      return new[]
      {
        new SubplatformComponentForPackagingFast
        (
          SubplatformName,
          new JetPackageMetadata
          {
            ProductInfo = new ProductInfo
            {
              SubscriptionCheckDate = UltimateLicensingConstants.ProductBuiltDateUsedForSubscriptionCheck,
              ProductTechnicalName = "dotCover",
              ProductPresentableName = "dotCover",
              ProductDetails = ".NET unit test runner and code coverage tool",
              BuildDate = DateTime.Now,
              ProductUrl = "http://www.product.example/dotcover/",
              ProductTwitterUrl = "https://twitter.com/dotcover",
              ProductUrlEvaluate = "http://www.product.example/dotcover/download/",
              CompanyName = "JetBrains",
              CompanyNameLegal = "JetBrains s.r.o.",
              Version = DotCoverBuildConstants.ProductSemanticVersion,
              VersionMarketingString = GlobalDefines.FullMarketingVersionString,
              Icon = Icon
            },
            Spec = new JetSubplatformSpec
            {
              HostName = "dotCover"
            },
            ZoningSpec = new JetSubplatformZoningSpecArtifact {Activates = new string[0]},
          }
        )
      };
    }
    
    /// <summary>
    /// This is XAML for a WPF DrawingBrush, kept as one compile-time constant joined from literal
    /// pieces. The tabs are only whitespace inside the markup and every quote is escaped, so any
    /// edit must keep the text well-formed XML. Because it is const, assemblies reading it embed
    /// the value and see edits only after a rebuild. Children are painted in order, with later
    /// shapes drawn over earlier ones. The first square has alpha 00 and is invisible, but it spans
    /// x 1.79–33.79 and y 100–132. That fixes the drawing bounds, so Stretch Uniform scales that
    /// whole 32-unit box to fit while keeping its aspect ratio.
    /// </summary>
    public const string Icon = "<DrawingBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Stretch=\"Uniform\">" +
      "\t\t<DrawingBrush.Drawing>" +
      "\t\t\t<DrawingGroup>" +
      "\t\t\t\t<DrawingGroup.Children>" +
      "\t\t\t\t\t<GeometryDrawing Brush=\"#00FF00D0\" Geometry=\"F1 M 33.792,132L 1.79201,132L 1.79201,100L 33.792,100L 33.792,132 Z \"/>" +
      "\t\t\t\t\t<GeometryDrawing Geometry=\"F1 M 21.312,100L 1.79201,102.24L 1.79201,112.267L 6.69901,128.587L 31.339,122.293L 21.312,100 Z \">" +
      "\t\t\t\t\t\t<GeometryDrawing.Brush>" +
      "\t\t\t\t\t\t\t<LinearGradientBrush StartPoint=\"0.573941,0.888957\" EndPoint=\"1.40362,0.888957\">" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t\t<TransformGroup>" +
      "\t\t\t\t\t\t\t\t\t\t<SkewTransform CenterX=\"0.573941\" CenterY=\"0.888957\" AngleX=\"0.948479\" AngleY=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t\t<RotateTransform CenterX=\"0.573941\" CenterY=\"0.888957\" Angle=\"255.43\"/>" +
      "\t\t\t\t\t\t\t\t\t</TransformGroup>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF7866FF\" Offset=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF7866FF\" Offset=\"0.0483871\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF8264F9\" Offset=\"0.135\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF9C64ED\" Offset=\"0.2807\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFC560D8\" Offset=\"0.4665\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFEA5EC6\" Offset=\"0.6075\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFF96297\" Offset=\"0.7292\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFF6487\" Offset=\"0.7688\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFF7500\" Offset=\"0.9946\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFF7500\" Offset=\"1\"/>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t</LinearGradientBrush>" +
      "\t\t\t\t\t\t</GeometryDrawing.Brush>" +
      "\t\t\t\t\t</GeometryDrawing>" +
      "\t\t\t\t\t<GeometryDrawing Geometry=\"F1 M 33.792,118.88L 31.979,110.133L 27.712,115.893L 24.832,124.747L 23.872,132L 31.019,127.413L 33.792,118.88 Z \">" +
      "\t\t\t\t\t\t<GeometryDrawing.Brush>" +
      "\t\t\t\t\t\t\t<LinearGradientBrush StartPoint=\"0.959174,0.59035\" EndPoint=\"1.5168,0.59035\">" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t\t<TransformGroup>" +
      "\t\t\t\t\t\t\t\t\t\t<SkewTransform CenterX=\"0.959174\" CenterY=\"0.59035\" AngleX=\"-29.2472\" AngleY=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t\t<RotateTransform CenterX=\"0.959174\" CenterY=\"0.59035\" Angle=\"189.318\"/>" +
      "\t\t\t\t\t\t\t\t\t</TransformGroup>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF7866FF\" Offset=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF7866FF\" Offset=\"0.2473\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FF8E5EF9\" Offset=\"0.3461\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFB352F0\" Offset=\"0.5314\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFCC49EA\" Offset=\"0.7045\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFDD44E6\" Offset=\"0.859\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFE243E6\" Offset=\"0.9793\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFE243E6\" Offset=\"1\"/>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t</LinearGradientBrush>" +
      "\t\t\t\t\t\t</GeometryDrawing.Brush>" +
      "\t\t\t\t\t</GeometryDrawing>" +
      "\t\t\t\t\t<GeometryDrawing Geometry=\"F1 M 31.979,110.133L 25.792,107.147L 18.645,107.787L 11.605,112.693L 10.219,121.44L 16.299,129.867L 23.872,132L 31.979,110.133 Z \">" +
      "\t\t\t\t\t\t<GeometryDrawing.Brush>" +
      "\t\t\t\t\t\t\t<LinearGradientBrush StartPoint=\"0.810969,0.572296\" EndPoint=\"1.55591,0.572296\">" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t\t<TransformGroup>" +
      "\t\t\t\t\t\t\t\t\t\t<SkewTransform CenterX=\"0.810969\" CenterY=\"0.572296\" AngleX=\"-5.43566\" AngleY=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t\t<RotateTransform CenterX=\"0.810969\" CenterY=\"0.572296\" Angle=\"200.184\"/>" +
      "\t\t\t\t\t\t\t\t\t</TransformGroup>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.RelativeTransform>" +
      "\t\t\t\t\t\t\t\t<LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFE243E6\" Offset=\"0\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFE243E6\" Offset=\"0.00621553\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFE649C9\" Offset=\"0.0642632\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFEF5882\" Offset=\"0.1899\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFD700F\" Offset=\"0.3724\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFF7500\" Offset=\"0.3978\"/>" +
      "\t\t\t\t\t\t\t\t\t<GradientStop Color=\"#FFFF7500\" Offset=\"1\"/>" +
      "\t\t\t\t\t\t\t\t</LinearGradientBrush.GradientStops>" +
      "\t\t\t\t\t\t\t</LinearGradientBrush>" +
      "\t\t\t\t\t\t</GeometryDrawing.Brush>" +
      "\t\t\t\t\t</GeometryDrawing>" +
      "\t\t\t\t\t<GeometryDrawing Brush=\"#FF2D2D34\" Geometry=\"F1 M 6.79201,105L 28.792,105L 28.792,127L 6.79201,127L 6.79201,105 Z \"/>" +
      "\t\t\t\t\t<GeometryDrawing Brush=\"#FFFFFFFF\" Geometry=\"F1 M 8.79201,122L 16.792,122L 16.792,124L 8.79201,124L 8.79201,122 Z \"/>" +
      "\t\t\t\t\t<GeometryDrawing Brush=\"#FFFFFFFF\" Geometry=\"F1 M 17.5802,111.553L 17.5802,111.553C 17.5802,108.906 19.4862,106.788 22.1332,106.788C 23.7212,106.788 24.7802,107.318 25.6272,108.165L 24.3562,109.647C 23.7212,109.012 22.9802,108.588 22.1332,108.588C 20.6512,108.588 19.5922,109.859 19.5922,111.447C 19.5922,112.929 20.6512,114.306 22.1332,114.306C 23.0862,114.306 23.7212,113.882 24.4622,113.247L 25.7332,114.518C 24.7802,115.471 23.8272,116.212 22.1332,116.212C 19.4862,116.212 17.5802,114.2 17.5802,111.553 Z \"/>" +
      "\t\t\t\t\t<GeometryDrawing Brush=\"#FFFFFFFF\" Geometry=\"F1 M 12.3024,114.213C 12.7054,114.213 13.0734,114.149 13.4074,114.02C 13.7424,113.892 14.0274,113.707 14.2624,113.467C 14.4984,113.227 14.6824,112.944 14.8154,112.619C 14.9484,112.293 15.0154,111.929 15.0154,111.526L 15.0154,111.5C 15.0154,111.106 14.9484,110.741 14.8154,110.407C 14.6824,110.073 14.4984,109.786 14.2624,109.546C 14.0274,109.306 13.7424,109.119 13.4074,108.987C 13.0734,108.854 12.7054,108.787 12.3024,108.787L 10.7724,108.787L 10.7724,114.213M 8.79241,107L 12.3024,107C 13.0054,107 13.6504,107.114 14.2374,107.341C 14.8244,107.568 15.3304,107.883 15.7544,108.286C 16.1784,108.689 16.5064,109.162 16.7374,109.706C 16.9694,110.251 17.0854,110.84 17.0854,111.474L 17.0854,111.5C 17.0854,112.134 16.9694,112.726 16.7374,113.274C 16.5064,113.823 16.1784,114.299 15.7544,114.702C 15.3304,115.104 14.8244,115.422 14.2374,115.653C 13.6504,115.885 13.0054,116 12.3024,116L 8.79241,116L 8.79241,107 Z \"/>" +
      "\t\t\t\t</DrawingGroup.Children>" +
      "\t\t\t</DrawingGroup>" +
      "\t\t</DrawingBrush.Drawing>" +
      "\t</DrawingBrush>";
  }
}
