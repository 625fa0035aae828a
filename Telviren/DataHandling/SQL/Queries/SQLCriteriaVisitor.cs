/*
 * Base for visitors that render criteria as SQL text into SqlClause. Each criterion's value is
 * added as a parameter to a command shared across the visitors.
 */
using System.Data;
using System.Globalization;
using System.Linq;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;
using Telviren.DataHandling.Queries;

namespace Telviren.DataHandling.SQL.Queries
{
	public abstract class SQLCriteriaVisitor : CriteriaVisitor
	{
		public string SqlClause { get; protected set; }

		public IDbCommand Command { get; set; }

		public SQLCriteriaVisitor()
		{
			SqlClause = string.Empty;
		}

		/// <summary>
		/// Appends 1, 2 and so on to the desired name until no parameter on the command has it:
		/// with Age and Age1 taken, Age becomes Age2. Command must be set before calling.
		/// </summary>
		protected string AddParameter(string desiredName, object value)
		{
			var uniqueName = string.Copy(desiredName);
			var increment = 1;
			while (Command.Parameters.Cast<IDbDataParameter>().Any(p => p.ParameterName == uniqueName))
			{
				uniqueName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", desiredName, increment++);
			}

			var parameter = Command.CreateParameter();
			parameter.ParameterName = uniqueName;
			parameter.Value = value;
			Command.Parameters.Add(parameter);

			return uniqueName;
		}
	}
}
