/*
 * Splits the command line into dotCover options and the arguments forwarded to the dotnet command.
 * Keyed options prefixed with dotCover or dc go into the DotCoverArguments bag with the prefix
 * removed. A settings option is tracked by position so RunSettings can read and replace it.
 * Everything else, plus every token from "--" onwards, is kept in order and rebuilt as
 * TargetArguments. Command is the first plain token. Parsing happens once in the constructor; only
 * the RunSettings setter changes the result afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover
{
    internal class DotnetDotCoverArgumentsParser
    {
        /// <summary>
        /// Stays empty unless "--" appears; it then holds that token and all tokens after it,
        /// evaluated lazily over args.
        /// </summary>
        [NotNull] private readonly IEnumerable<IArgument> myDoubleDash = Enumerable.Empty<IArgument>();

        [NotNull] private readonly IEnumerable<string> myDotCoverPrefixes = new[] {"dotCover", "dc"};

        [NotNull] private readonly List<IArgument> myArguments = new List<IArgument>();

        /// <summary>
        /// Position of the settings argument in myArguments, or -1 when there is none.
        /// </summary>
        private int mySettingsIndex = -1;

        [NotNull] public IParametersBag DotCoverArguments { get; }


        public DotnetDotCoverArgumentsParser([NotNull] IReadOnlyList<string> args)
        {
            var keyedBag = new KeyValueConsumableBag<string>();
            for (var i = 0; i < args.Count; i++)
            {
                var arg = args[i];
                // Tokens after "--" are never inspected, so dotCover-prefixed or settings options
                // there are passed through untouched.
                if (arg == "--")
                {
                    myDoubleDash = args.Skip(i).Select(a => new Argument(a));
                    break;
                }

                var keyedArg = KeyedArgument.TryCreate(arg);
                if (keyedArg != null)
                {
                    // The dotCover check runs first, so "--dcsettings=x" lands in the bag under
                    // "settings" and is not treated as the target's settings option.
                    if (!TryHandleDotCoverArgument(keyedArg, keyedBag)
                        && !TryHandleSettingsArgument(keyedArg, args, ref i))
                    {
                        myArguments.Add(keyedArg);
                    }
                }
                else
                {
                    // Only the settings option absorbs a following token; for any other option, a
                    // separate value token is stored here as a plain argument.
                    myArguments.Add(new Argument(arg));
                }
            }

            DotCoverArguments = new CommandLineParametersBag(keyedBag, null);
        }

        private bool TryHandleSettingsArgument([NotNull] KeyedArgument arg, [NotNull] IReadOnlyList<string> args,
            [NotNull] ref int i)
        {
            // Key has its leading '/' and '-' characters removed and is compared case-sensitively,
            // so "--settings", "-s" and "/settings" all match.
            if (arg.Key != "settings" && arg.Key != "s")
            {
                return false;
            }

            // The slot is stored before its value is known, so it can be replaced in place below.
            mySettingsIndex = myArguments.Count;
            myArguments.Add(arg);

            if (!string.IsNullOrEmpty(arg.Value))
            {
                return true;
            }

            if (i >= args.Count - 1)
            {
                return true;
            }

            var value = args[i + 1];
            // A following option is not taken as the value, so "--settings --dcOutput=x" leaves
            // the settings option without a value.
            if (KeyedArgument.IsKeyed(value))
            {
                return true;
            }

            // Example: ["--settings", "a.runsettings"] becomes one argument written as
            // "--settings:a.runsettings", and the loop skips the consumed token.
            i = i + 1;
            myArguments[mySettingsIndex] = new KeyedArgument(arg.RawKey, value, ':');
            return true;
        }

        private bool TryHandleDotCoverArgument([NotNull] KeyedArgument arg, [NotNull] KeyValueConsumableBag<string> keyedBag)
        {
            var dotcoverKey = TryGetDotCoverKey(arg.Key);
            if (string.IsNullOrEmpty(dotcoverKey))
            {
                return false;
            }

            keyedBag.Add(dotcoverKey, arg.Value);
            return true;
        }

        [CanBeNull]
        private string TryGetDotCoverKey([NotNull] string key)
        {
            foreach (var prefix in myDotCoverPrefixes)
            {
                // Matching ignores case and needs at least one character after the prefix:
                // "--dcOutput=r.html" gives key "Output", while a bare "--dc" is not a dotCover
                // option.
                if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && key.Length > prefix.Length)
                {
                    return key.Substring(prefix.Length);
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the forwarded command line by joining every kept argument and the "--" tail
        /// with spaces, quoting values where needed.
        /// </summary>
        [NotNull]
        public string TargetArguments => myArguments.Concat(myDoubleDash)
            .Select(argument => argument.ToCommandLineEntry())
            .AggregateString(" ");

        /// <summary>
        /// First plain argument before any "--", e.g. "test" for "test --dcOutput=r.html"; null
        /// when there is none.
        /// </summary>
        [CanBeNull]
        public string Command => myArguments.OfType<Argument>().FirstOrDefault()?.Value;

        [CanBeNull]
        public string RunSettings
        {
            get
            {
                if (mySettingsIndex != -1)
                {
                    return myArguments[mySettingsIndex].Value;
                }

                return null;
            }
            // Appends a new "--settings" argument when none exists; otherwise replaces the value
            // but keeps the user's key spelling and separator, using ':' when the key had none.
            set
            {
                if (mySettingsIndex == -1)
                {
                    mySettingsIndex = myArguments.Count;
                    myArguments.Add(new KeyedArgument("--settings", value, ':'));
                }
                else
                {
                    var arg = (KeyedArgument)myArguments[mySettingsIndex];
                    myArguments[mySettingsIndex] = new KeyedArgument(arg.RawKey, value, arg.Separator == '\0' ? ':' : arg.Separator);
                }
            }
        }

        private interface IArgument
        {
            string ToCommandLineEntry();
            string Value { get; }
        }

        private class KeyedArgument : IArgument
        {
            [NotNull] private static readonly IEnumerable<char> ourSeparators = new[] {':', '='};
            [NotNull] private static readonly IEnumerable<char> ourPrefixes = new[] {'/', '-'};

            public KeyedArgument([NotNull] string key, [NotNull] string value, char separator)
            {
                RawKey = key ?? throw new ArgumentNullException(nameof(key));
                Value = value ?? throw new ArgumentNullException(nameof(value));
                Separator = separator;
            }

            /// <summary>
            /// Splits at the first ':' or '=', so "/p:Configuration=Release" gives RawKey "/p",
            /// Value "Configuration=Release" and Separator ':'. With neither character present, the
            /// whole token is the key and Separator stays '\0'.
            /// </summary>
            private KeyedArgument([NotNull] string entry)
            {
                var separatorIndex = entry.IndexOfAny(ourSeparators.AsArray());
                if (separatorIndex == -1)
                {
                    RawKey = entry;
                }
                else
                {
                    RawKey = entry.Substring(0, separatorIndex);
                    Value = entry.Substring(separatorIndex + 1);
                    Separator = entry[separatorIndex];
                }
            }

            [NotNull]
            public string Key => TrimKey(RawKey);

            [NotNull]
            public string RawKey { get; }

            [NotNull]
            public string Value { get; }

            public char Separator { get; }

            public string ToCommandLineEntry()
            {
                // An option without a value is written back as the raw key alone, with no
                // separator.
                if (string.IsNullOrEmpty(Value))
                {
                    return RawKey;
                }

                return $"{RawKey}{Separator}{CommandLineUtil.QuoteIfNeeded(Value)}";
            }

            [NotNull]
            private static string TrimKey([NotNull] string key) => key.TrimStart(ourPrefixes.AsArray());

            public static bool IsKeyed([CanBeNull] string key)
            {
                if (string.IsNullOrEmpty(key)) return false;
                return ourPrefixes.Any(prefix => key[0] == prefix);
            }

            [CanBeNull]
            public static KeyedArgument TryCreate([NotNull] string arg)
            {
                if (!IsKeyed(arg)) return null;
                return new KeyedArgument(arg);
            }
        }

        private class Argument : IArgument
        {
            public Argument([NotNull] string value)
            {
                Value = value ?? throw new ArgumentNullException(nameof(value));
            }

            public string Value { get; }

            public string ToCommandLineEntry() => CommandLineUtil.QuoteIfNeeded(Value);
        }
    }
}
