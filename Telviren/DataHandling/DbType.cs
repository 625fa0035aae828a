/*
 * Lists database column types. Members count up from zero, except that Xml is pinned at 25, which
 * leaves 24 unused.
 */
namespace Telviren.DataHandling
{
	public enum DbType
	{
		AnsiString,
		Binary,
		Byte,
		Boolean,
		Currency,
		Date,
		DateTime,
		Decimal,
		Double,
		Guid,
		Int16,
		Int32,
		Int64,
		Object,
		SByte,
		Single,
		String,
		Time,
		UInt16,
		UInt32,
		UInt64,
		VarNumeric,
		AnsiStringFixedLength,
		StringFixedLength,
		Xml = 25,
		DateTime2,
		DateTimeOffset,
		Spatial,
	}
}
