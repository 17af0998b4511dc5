// Stand-in for the language engine's disassembler of compiled code (an engine, not rebuilt): the IL text of a method's
// body as reflection reads it from its metadata, one instruction a line with its operand (branch targets as labels,
// members, types and strings resolved through the method's module), and the tree of its lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using JetBrains.MelbeTra.ExternalSources.ILViewer.RangeTree;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer
{
  public static class IlDisassembler
  {
    private static readonly Dictionary<short, OpCode> ourOpCodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
      .Select(field => (OpCode) field.GetValue(null)).ToDictionary(opCode => opCode.Value);

    /// <summary>The text; the root node covers it all, its child the method's body between its braces.</summary>
    public static string Disassemble(MethodBase method, out IlRangeNode root)
    {
      var lines = new List<string> {".method " + method.DeclaringType?.FullName + "::" + method.Name, "{"};
      var il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
      var offset = 0;
      while (offset < il.Length)
      {
        var start = offset;
        short value = il[offset++];
        if (value == 0xFE)
          value = unchecked((short) (0xFE00 | il[offset++]));
        var opCode = ourOpCodes[value];
        lines.Add($"  IL_{start:x4}: {opCode.Name}{Operand(method, opCode, il, ref offset)}");
      }
      lines.Add("}");
      root = new IlRangeNode(0, lines.Count - 1, null);
      new IlRangeNode(1, lines.Count - 1, root);
      return string.Join("\n", lines);
    }

    private static string Operand(MethodBase method, OpCode opCode, byte[] il, ref int offset)
    {
      int Int32(ref int at)
      {
        var result = BitConverter.ToInt32(il, at);
        at += 4;
        return result;
      }

      switch (opCode.OperandType)
      {
        case OperandType.InlineNone:
          return "";
        case OperandType.ShortInlineBrTarget:
          var shortTarget = (sbyte) il[offset++];
          return $" IL_{offset + shortTarget:x4}";
        case OperandType.InlineBrTarget:
          var target = Int32(ref offset);
          return $" IL_{offset + target:x4}";
        case OperandType.ShortInlineI:
          return " " + (opCode == OpCodes.Ldc_I4_S ? (sbyte) il[offset++] : il[offset++]);
        case OperandType.ShortInlineVar:
          return " " + il[offset++];
        case OperandType.InlineVar:
          offset += 2;
          return " " + BitConverter.ToUInt16(il, offset - 2);
        case OperandType.InlineI:
          return " " + Int32(ref offset);
        case OperandType.InlineI8:
          offset += 8;
          return " " + BitConverter.ToInt64(il, offset - 8);
        case OperandType.ShortInlineR:
          offset += 4;
          return " " + BitConverter.ToSingle(il, offset - 4);
        case OperandType.InlineR:
          offset += 8;
          return " " + BitConverter.ToDouble(il, offset - 8);
        case OperandType.InlineSwitch:
          var count = Int32(ref offset);
          var targets = new int[count];
          for (var i = 0; i < count; i++)
            targets[i] = Int32(ref offset);
          var end = offset;
          return " (" + string.Join(", ", targets.Select(t => $"IL_{end + t:x4}")) + ")";
        case OperandType.InlineString:
          return " \"" + method.Module.ResolveString(Int32(ref offset)) + "\"";
        default:
          var token = Int32(ref offset);
          return " " + Member(method, token);
      }
    }

    private static string Member(MethodBase method, int token)
    {
      try
      {
        var genericTypes = method.DeclaringType?.IsGenericType == true ? method.DeclaringType.GetGenericArguments() : null;
        var genericMethods = method.IsGenericMethod ? method.GetGenericArguments() : null;
        var member = method.Module.ResolveMember(token, genericTypes, genericMethods);
        return member is Type type ? type.FullName : member.DeclaringType?.FullName + "::" + member.Name;
      }
      catch (ArgumentException)
      {
        return $"0x{token:x8}";
      }
    }
  }
}
