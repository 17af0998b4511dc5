/*
 * An lxAF subclass that adds no members of its own.
 */
namespace zxGs;

using System.Windows;

internal class R3qN : lxAF {
  public R3qN() {}
}
