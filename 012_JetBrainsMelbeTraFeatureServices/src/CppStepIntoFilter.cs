/*
 * Holds one immutable step-into filter: an enabled flag, a display name, the pattern text and a
 * Regex compiled from that text once in the constructor.
 */
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger
{
    public class CppStepIntoFilter
    {
        public CppStepIntoFilter(bool isEnabled, [NotNull] string name, [NotNull] string pattern)
        {
            IsEnabled = isEnabled;
            Name = name;
            Pattern = pattern;
            // An invalid pattern makes the Regex constructor throw, so no filter object exists
            // with an unparsable pattern.
            Regex = new Regex(pattern, RegexOptions.Compiled);
        }

        public bool IsEnabled { get; }
        [NotNull] public string Name { get; }
        [NotNull] public string Pattern { get; }
        [NotNull] public Regex Regex { get; }
    }
}
