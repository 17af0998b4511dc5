/*
 * Wraps an integer id for an invokable action, and equality, hashing and both operators compare
 * only that id. Allocator draws ids from a process-wide counter that is incremented atomically
 * with Interlocked. The reserved id -1 marks a timeout while retrieving actions.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.LightBulbs
{
    /// <summary>
    /// Identificator for actions that are displayed in ActionList (<see cref="LightBulbHost"/>). It is used to invoke an action
    /// on the backend side. Client doesn't know how it's made.
    /// </summary>
    public readonly struct RoslynActionInvokeCookie
    {
        public static readonly RoslynActionInvokeCookie ActionsRetrievalTimeout = new RoslynActionInvokeCookie(-1);

        public static class Allocator
        {
            /// <summary>
            /// Starts at zero, so the first cookie gets id 1, and ids reach -1 only after the
            /// counter wraps past int.MaxValue.
            /// </summary>
            private static int ourLastId;

            public static RoslynActionInvokeCookie CreateNewCookie()
            {
                return new RoslynActionInvokeCookie(Interlocked.Increment(ref ourLastId));
            }
        }

        /// <summary>
        /// A default cookie has Id 0, which the allocator does not return before wrapping.
        /// </summary>
        public readonly int Id;

        public RoslynActionInvokeCookie(int id)
        {
            Id = id;
        }

        public bool Equals(RoslynActionInvokeCookie other)
        {
          return this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is RoslynActionInvokeCookie other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Using the id as the hash keeps hashing consistent with Equals.
            return Id;
        }

        public override string ToString() => $"{nameof(RoslynActionInvokeCookie)}: {Id}";

        public static bool operator ==(RoslynActionInvokeCookie x, RoslynActionInvokeCookie y) => x.Equals(y);
        public static bool operator !=(RoslynActionInvokeCookie x, RoslynActionInvokeCookie y) => !(x == y);
    }
}
