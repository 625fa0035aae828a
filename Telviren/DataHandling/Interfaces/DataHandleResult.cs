/*
 * Wraps the outcome of a data operation as a status code plus optional text, so callers can test
 * IsOke instead of catching exceptions.
 */
using System;

namespace Telviren.DataHandling.Interfaces
{
    public class DataHandleResult
    {
        public enum Result
        {
            OKE,
            ERROR,
            UNAVAILABLE,
            CLOSED,
            ALREADY_EXISTS
        }
        
        private string _info;
        private Result _result;

        public DataHandleResult(Result r)
        {
            this._result = r;
        }

        public DataHandleResult(Result r, string info)
            : this(r)
        {
            this._info = info;
        }

        public bool IsOke()
        {
            return _result == Result.OKE;
        }

        /// <summary>
        /// Despite its name, this returns the status code; the text comes from AdditionalInfo.
        /// </summary>
        public Result Info()
        {
            return _result;
        }

        public string AdditionalInfo()
        {
            return _info;
        }

        public static DataHandleResult Oke()
        {
            return new DataHandleResult(Result.OKE);
        }

        /// <summary>
        /// Keeps only the exception's message and drops its type and stack trace; a null argument
        /// throws.
        /// </summary>
        public static DataHandleResult Error(Exception e)
        {
            return new DataHandleResult(Result.ERROR, e.Message);
        }
        
        public override string ToString()
        {
            // Null info prints as empty, so a bare OKE result gives "OKE :: ".
            return _result + " :: " + (_info==null?"":_info);
        }
    }
}
