/*
 * Enumerates the direct children of a uVeZ group from First along Next, without descending into
 * nested groups or checking visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace zxGs
{
    internal sealed class   pVe1 : IEnumerator<DV0m>, IEnumerator, IDisposable
    {
        private readonly uVeZ group;

        private DV0m current;

        private bool started;

        public pVe1(uVeZ group)
        {
            this.group = group;
        }

        public bool MoveNext()
        {
            // After the end, current stays null and MoveNext keeps returning false.
            if (started)
            {
                if (current != null)
                {
                    current = current.Next;
                }
            }
            else
            {
                current = group.First;
                started = true;
            }
            return current != null;
        }

        public void Reset()
        {
            current = null;
            started = false;
        }

        public DV0m Current
        {
            get
            {
                // Throws before the first MoveNext and after the end.
                if (current == null)
                {
                    throw new InvalidOperationException();
                }
                return current;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>
        /// Marks the walk as started with no current item, so MoveNext returns false until Reset.
        /// </summary>
        public void Dispose()
        {
            started = true;
            current = null;
        }
    }

}
