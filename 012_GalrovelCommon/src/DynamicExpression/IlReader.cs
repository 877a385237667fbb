/*
 * Decodes a method body's IL in one forward pass. A static table, built once from the public
 * OpCodes fields, maps each opcode value to its OpCode. The constructor steps over each
 * instruction's operand by its size. For token operands it resolves the token through the given
 * module and records the result in one of four dictionaries. Each dictionary is keyed by the
 * offset of the operand, not of the opcode.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace Galrovel.Common.DynamicExpression
{
    /// <summary>
    /// Walks a method body's IL and resolves each metadata token against the method's module, keyed
    /// by the offset of the token in the IL.
    /// </summary>
    internal class IlReader
    {
        /// <summary>
        /// Two-byte opcodes are stored under their short Value, which is negative: 0xFE00 or'ed
        /// with the second byte, read as a signed 16-bit number.
        /// </summary>
        private static readonly Dictionary<short, OpCode> opCodes = new Dictionary<short, OpCode>();

        static IlReader()
        {
            foreach (var field in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var opCode = (OpCode)field.GetValue(null);
                opCodes[opCode.Value] = opCode;
            }
        }

        /// <summary>
        /// The IL must come from a method of the given module, because every token is resolved
        /// against that module's metadata.
        /// </summary>
        public IlReader(byte[] il, Module module)
        {
            Fields = new Dictionary<int, RuntimeFieldHandle>();
            Methods = new Dictionary<int, MethodBase>();
            Types = new Dictionary<int, RuntimeTypeHandle>();
            LiteralStrings = new Dictionary<int, string>();

            int position = 0;
            while (position < il.Length)
            {
                short value = il[position++];
                // A 0xFE prefix byte joins the next byte. For example, 0xFE then 0x01 gives
                // 0xFE01, which the unchecked cast to short turns into the same negative value the
                // table holds.
                if (value == 0xFE)
                    value = (short)(0xFE00 | il[position++]);
                // A byte sequence that is not a known opcode throws KeyNotFoundException here.
                var opCode = opCodes[value];
                // The operand offset is taken before the position moves past the operand, so
                // dictionary keys point at the token bytes.
                int operand = position;

                switch (opCode.OperandType)
                {
                    case OperandType.InlineNone:
                        break;
                    case OperandType.ShortInlineBrTarget:
                    case OperandType.ShortInlineI:
                    case OperandType.ShortInlineVar:
                        position += 1;
                        break;
                    case OperandType.InlineVar:
                        position += 2;
                        break;
                    case OperandType.InlineI8:
                    case OperandType.InlineR:
                        position += 8;
                        break;
                    case OperandType.InlineSwitch:
                        // A switch operand is a 4-byte target count followed by that many 4-byte
                        // targets; a count of 3 skips 4 + 12 = 16 bytes.
                        position += 4 + 4 * BitConverter.ToInt32(il, position);
                        break;
                    case OperandType.InlineField:
                        Fields[operand] = module.ResolveField(Token(il, operand)).FieldHandle;
                        position += 4;
                        break;
                    case OperandType.InlineMethod:
                        Methods[operand] = module.ResolveMethod(Token(il, operand));
                        position += 4;
                        break;
                    case OperandType.InlineType:
                        Types[operand] = module.ResolveType(Token(il, operand)).TypeHandle;
                        position += 4;
                        break;
                    case OperandType.InlineString:
                        LiteralStrings[operand] = module.ResolveString(Token(il, operand));
                        position += 4;
                        break;
                    case OperandType.InlineTok:
                        // An ldtoken-style operand can name a type, a field or a method; anything
                        // that is neither a type nor a field is cast to MethodBase.
                        var member = module.ResolveMember(Token(il, operand));
                        if (member is Type) Types[operand] = ((Type)member).TypeHandle;
                        else if (member is FieldInfo) Fields[operand] = ((FieldInfo)member).FieldHandle;
                        else Methods[operand] = (MethodBase)member;
                        position += 4;
                        break;
                    // The remaining operand kinds (branch targets, 32-bit integers, 32-bit floats
                    // and signatures) are all 4 bytes and are skipped unresolved.
                    default:
                        position += 4;
                        break;
                }
            }
        }

        private static int Token(byte[] il, int offset)
        {
            // Reads the 4-byte metadata token that starts at offset.
            return BitConverter.ToInt32(il, offset);
        }

        public IDictionary<int, RuntimeFieldHandle> Fields { get; private set; }
        public IDictionary<int, MethodBase> Methods { get; private set; }
        public IDictionary<int, RuntimeTypeHandle> Types { get; private set; }
        public IDictionary<int, string> LiteralStrings { get; private set; }
    }
}
