using System.Collections.Generic;
using System.Data.Common;

namespace Telviren.DataHandling.Interfaces
{
    /*
     * Queries a sql database with an ibatis like mapped object query.
     * Uses placeholders instead of hard coded literals for the QUERY
     * Ex. './//UserTable[@userName=#userName#]//'
     */
    public interface IMappedSQLQuery
    {
        /// <summary>
        /// Named placeholders in input are filled from the members of namedparam. Rows are mapped
        /// to T.
        /// </summary>
        DataHandleResult Query<T>(string input, object namedparam, out IEnumerable<T> result);
    }
}
