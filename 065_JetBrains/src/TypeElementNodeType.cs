/*
 * Bit flags for node kinds that can combine, e.g. Interface | Abstract equals 6.
 */
using System;

[Flags]
public enum TypeElementNodeType
{
  Unknown = 0,
  Instance = 1,
  Interface = 2,
  Abstract = 4,
  Util = 8,
  LogicOwner = 16,
  Struct = 32
}
