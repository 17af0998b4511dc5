/*
 * Enumerable that walks the visible leaf objects below a uVeZ group depth-first, in forward order
 * or, with reverse, back to front. Each GetEnumerator call creates an independent
 * DepthFirstEnumerator. The enumerator keeps an explicit stack of the groups it has entered
 * instead of recursing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class   RVMw : IEnumerable<DV0m>, IEnumerable
    {
        private readonly uVeZ root;

        private readonly bool reverse;

        public RVMw(uVeZ root, bool reverse)
        {
            this.root = root;
            this.reverse = reverse;
        }

        public IEnumerator<DV0m> GetEnumerator()
        {
            return new DepthFirstEnumerator(root, reverse);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields only non-group objects. The root and nested groups are traversed but never
        /// returned, and an invisible group hides its whole subtree.
        /// </summary>
        private sealed class   DepthFirstEnumerator : IEnumerator<DV0m>, IEnumerator, IDisposable
        {
            private readonly uVeZ root;

            private readonly bool reverse;

            /// <summary>
            /// Holds the groups currently descended into; it starts with 64 slots and doubles when
            /// full.
            /// </summary>
            private DV0m[] stack;
            private int stackSize;
            private DV0m current;

            public DepthFirstEnumerator(uVeZ root, bool reverse)
            {
                this.root = root;
                this.reverse = reverse;
                Reset();
            }

            DV0m IEnumerator<DV0m>.Current
            {
                get
                {
                    return current;
                }
            }

            public void Dispose()
            {
                stack = null;
                stackSize = 0;
                current = null;
            }

            public bool MoveNext()
            {
                // current becomes null once the walk ends or after Dispose, so every later call
                // returns false until Reset.
                if (current == null)
                {
                    return false;
                }
                // On the first call current is still the root, so the walk starts at its first
                // child; later calls continue from the sibling of the last returned leaf.
                DV0m candidate = (current == root) ? GetFirst(root) : GetNext(current);
                while (true)
                {
                    if (candidate == null)
                    {
                        // A null candidate means the current level is exhausted: the enclosing
                        // group is popped and the walk continues with its sibling, ending when no
                        // group is left.
                        if (stackSize == 0)
                        {
                            break;
                        }
                        stackSize--;
                        candidate = GetNext(stack[stackSize]);
                        continue;
                    }
                    if (!candidate.Visible)
                    {
                        candidate = GetNext(candidate);
                        continue;
                    }
                    // A visible group is pushed and entered. For example, root[A, G[B, C], D]
                    // yields A, B, C, D, or D, C, B, A when reversed.
                    if (!(candidate is uVeZ group))
                    {
                        current = candidate;
                        return true;
                    }
                    if (stackSize == stack.Length)
                    {
                        DV0m[] array = new DV0m[stack.Length * 2];
                        Array.Copy(stack, array, stack.Length);
                        stack = array;
                    }
                    stack[stackSize] = candidate;
                    stackSize++;
                    candidate = GetFirst(group);
                }
                current = null;
                return false;
            }

            private DV0m GetNext(DV0m canvasObject)
            {
                if (!reverse)
                {
                    return canvasObject.Next;
                }
                return canvasObject.Previous;
            }

            private DV0m GetFirst(uVeZ group)
            {
                if (!reverse)
                {
                    return group.First;
                }
                return group.Last;
            }

            /// <summary>
            /// Restores the start state with a fresh 64-slot stack; the root's own Visible flag is
            /// never checked.
            /// </summary>
            public void Reset()
            {
                stack = new DV0m[64];
                stackSize = 0;
                current = root;
            }

            public object Current
            {
                get
                {
                    return current;
                }
            }
        }
    }

}
