/*
 * Reserves one large block of bytes inside a value type; its length comes from the layout Size,
 * not from the single byte field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Core.Convertors.LadybugConvertor
{
    public struct BufferTrickStruct
	{
		public TextureBuff TextureBuffer;

		[UnsafeValueType]
		[StructLayout(LayoutKind.Sequential, Size = 47781888)]
		public struct TextureBuff
		{
			public byte FixedElementField;
		}
	}
}
