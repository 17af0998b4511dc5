/*
 * Colors, sizes, timing and fonts for the build indicators, plus a factory for their label text
 * block. Each completed-state color is the matching running color mixed with
 * Base.ColorCompletedMixIn by Base.CompletedMixFactor, so changing those two shifts all four
 * together. Fields without readonly are public static and can be reassigned at run time by any
 * code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
    public static class Dim
    {
        /// <summary>
        /// Base is a nested class, and its own static fields initialize on first access, so this
        /// reads the slate value even though Base is declared below.
        /// </summary>
        public static readonly Color ColorBack = Dim.Base.ColorBack;
        /// <summary>
        /// Lime, Red, Yellow and Blue each mix with the slate mix-in at factor 0.3; the matching
        /// running colors below are the unmixed originals.
        /// </summary>
        public static Color ColorCompletedClean = Colors.Lime.MixWith(Base.ColorCompletedMixIn, Base.CompletedMixFactor);
        public static Color ColorCompletedErrors = Colors.Red.MixWith(Base.ColorCompletedMixIn, Base.CompletedMixFactor);
        public static Color ColorCompletedWarnings = Colors.Yellow.MixWith(Base.ColorCompletedMixIn, Base.CompletedMixFactor);
        public static Color ColorCompletedUpToDateMixIn = Colors.Blue.MixWith(Base.ColorCompletedMixIn, Base.CompletedMixFactor);
        public static Color ColorExcluded = Color.FromRgb(61, 82, 119); /*slate*/
        
        public static readonly Color ColorLabelText = Colors.Black;
        public static Color ColorPending = Color.FromRgb(173, 185, 205);
        public static Color ColorRunningClean = Colors.Lime;
        public static Color ColorRunningErrors = Colors.Red;
        public static Color ColorRunningWarnings = Colors.Yellow;
        public static Color ColorRunningUpToDateMixIn = Colors.Blue;

        public static readonly double LabelFontSize = 16;

        public static Color IndicatorBorderColor = Dim.Base.ColorBack;
        public static readonly double IndicatorBorderCornerRadius = 1.5;
        public static Thickness IndicatorBorderThickness = new Thickness(0.5);
        public static readonly Thickness IndicatorMargin = new Thickness(0);
        public static Thickness IndicatorLabelPadding = new Thickness(2, 0, 2, 0);
        
        public static TimeSpan ColorChangeDuration = TimeSpan.FromSeconds(0.3);

        public static readonly float
            NoChangesMixFactor = 0.5f,
            NonBreakingChangesMixFactor = 0.75f;

        public static TextBlock CreateIndicatorLabelTextBlock()
        {
            // Each call builds a new TextBlock with a monospaced font, so every character has the
            // same width, which character-count fitting relies on.
            return new TextBlock()
            {
                FontFamily = GetMonospacedFont(),
                FontSize = Dim.LabelFontSize,
                Foreground = new SolidColorBrush(Dim.ColorLabelText).Freezed(),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };
        }

        public static FontFamily GetMonospacedFont()
        {
            // WPF uses the first family in this comma-separated list that is installed.
            return new FontFamily("Consolas, Lucida Console, Courier New, Courier");
        }
        
        public static class Base
        {
            public static readonly Color
                ColorBack = Color.FromRgb(61, 82, 119), //slate
                ColorCompletedMixIn = Color.FromRgb(61, 82, 119); //slate
            
            public static readonly float CompletedMixFactor = 0.3f;
            public static readonly double InactiviyDimFactor = 0.333;
        }
    }
}
