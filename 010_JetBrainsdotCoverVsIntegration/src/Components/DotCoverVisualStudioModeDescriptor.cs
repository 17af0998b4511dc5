/*
 * Shell component describing the running product to the updates infrastructure: technical name
 * "dotCover", the Visual Studio mode from product details, and version four from global defines.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.BuildScript;
using JetBrains.UI.Updates;
using JetBrains.Common.Util.Updates;

namespace JetBrains.dotCover.Vs.Integration.Components
{
    [ShellComponent]
    public class DotCoverVisualStudioModeDescriptor : IProductModeDescriptor
    {
        public string ProductTechnicalName => "dotCover";
        public string ProductMode => ProductDetails.DotCoverVisualStudio.Mode;
        public Version Version => GlobalDefines.Version4;
    }
}
