/*
 * Shell component that reports the invariant culture as the host culture, so culture-dependent
 * behaviour does not follow the machine's locale.
 */
using System.Globalization;
using JetBrains.Application;
using JetBrains.Application.Shell;

namespace JetBrains.TestFramework.Components
{
    [ShellComponent]
    public class TestImplHostCulture : HostCulture
    {
        public override CultureInfo Culture => CultureInfo.InvariantCulture;
    }
}
