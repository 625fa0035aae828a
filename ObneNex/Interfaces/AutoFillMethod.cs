/*
 * Pairs a name with an auto-fill delegate; NewOnly stays false unless the three-argument
 * constructor sets it.
 */
namespace ObneNex.Interfaces
{
	public class AutoFillMethod
	{
		public AutoFillMethodDelegate Method { get; set; }
		public string Name { get; set; }
		public bool NewOnly { get; set; }

		public AutoFillMethod(string name, AutoFillMethodDelegate method)
		{
			Name = name;
			Method = method;
		}

		public AutoFillMethod(string name, AutoFillMethodDelegate method, bool newOnly)
		{
			Name = name;
			Method = method;
			NewOnly = newOnly;
		}
	}
}
