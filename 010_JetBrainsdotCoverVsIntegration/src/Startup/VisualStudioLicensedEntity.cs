/*
 * Environment component supplying dotCover license data for the Visual Studio build: it rejects
 * null dependencies, derives the product GUID once from the package that contains its own
 * assembly, and exposes a fixed pair of license signatures.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.dotCover.Shared.License;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Integration.Startup
{
    [EnvironmentComponent]
    internal class VisualStudioLicensedEntity : DotCoverLicensedEntity
    {
        public VisualStudioLicensedEntity([NotNull] ApplicationPackages applicationPackages,
                                          [NotNull] ILogger logger)
            : base(false)
        {
            if (applicationPackages == null)
                throw new ArgumentNullException("applicationPackages");
            if (logger == null)
                throw new ArgumentNullException("logger");

            // A failed package lookup is reported through the logger rather than thrown; the GUID
            // is set here once and is read-only afterward.
            ProductGuid =
                CreateProductGuid(
                    applicationPackages.FindPackageWithAssembly(GetType().Assembly, OnError.LogAlgorithmError(logger)));
        }

        public override string ProductGuid { get; }

        public override IEnumerable<string> Signatures
        {
            get
            {
                return new[]
                {
                    "<license-signature-1>",
                    "<license-signature-2>"
                };
            }
        }
    }
}
