/*
 * Emits IL that converts the numeric value on top of the evaluation stack from one primitive type
 * to another. The opcode is chosen in two steps: first by the source's family (signed integer,
 * unsigned integer or floating point), then by the exact target type. If the target already
 * accepts the source type, nothing is emitted. Any pair with no matching case throws
 * ArgumentException.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;

#endregion

namespace Telviren.DataHandling.CodeGeneration
{
	public static class CastEmitter
	{
		[ExcludeFromCodeCoverage]
		public static void EmitCast(ILGenerator generator, Type fromType, Type toType)
		{
			// An identical type, such as int to int, needs no opcode, so the method returns before
			// any family is checked.
			if (toType.IsAssignableFrom(fromType)) { return; }
			if (IsSignedIntegerType(fromType))
			{
				// Conv_I4 keeps only the low 32 bits, so a long 4294967297 becomes 1.
				if (toType == typeof(int) || toType == typeof(Int32)) { generator.Emit(OpCodes.Conv_I4); return; }
				if (toType == typeof(short) || toType == typeof(Int16)) { generator.Emit(OpCodes.Conv_I2); return; }
				// byte is reached here through Conv_U1, which truncates to an unsigned 8-bit value; a
				// long 200 is kept as 200 but a long 300 wraps to 44.
				if (toType == typeof(byte)) { generator.Emit(OpCodes.Conv_U1); return; }
			}
			else if (IsUnsignedIntegerType(fromType))
			{
				// Only uint, ushort and byte are handled as targets for unsigned sources; a ulong
				// to int pair falls through to the throw.
				if (toType == typeof(uint) || toType == typeof(UInt32)) { generator.Emit(OpCodes.Conv_U4); return; }
				if (toType == typeof(ushort) || toType == typeof(UInt16)) { generator.Emit(OpCodes.Conv_U2); return; }
				if (toType == typeof(byte)) { generator.Emit(OpCodes.Conv_U1); return; }
			}
			else if (IsFloatingPointType(fromType))
			{
				// Float is the only target here, so a double source is narrowed to float with
				// Conv_R4.
				if (toType == typeof(float) || toType == typeof(Single)) { generator.Emit(OpCodes.Conv_R4); return; }
			}
			// This is reached when no family and target pair matched, for example int to double.
			throw new ArgumentException(string.Format("No cast found from {0} to {1}", fromType.Name, toType.Name));
		}

		private static bool IsSignedIntegerType(Type type)
		{
			return type == typeof(long) || type == typeof(Int64) ||
					type == typeof(int) || type == typeof(Int32) ||
					type == typeof(short) || type == typeof(Int16);
		}

		/// <summary>
		/// Byte counts as unsigned here, while sbyte is in no family, so any sbyte pair that needs
		/// an opcode throws.
		/// </summary>
		private static bool IsUnsignedIntegerType(Type type)
		{
			return type == typeof(ulong) || type == typeof(UInt64) ||
					type == typeof(uint) || type == typeof(UInt32) ||
					type == typeof(ushort) || type == typeof(UInt16) ||
					type == typeof(byte);
		}

		private static bool IsFloatingPointType(Type type)
		{
			return type == typeof(float) || type == typeof(Single) ||
					type == typeof(double) || type == typeof(Double);
		}
	}
}
