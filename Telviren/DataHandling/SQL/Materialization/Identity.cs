/*
 * Value-equality key built from a command and a target type. The hash is computed once in the
 * constructor from the command type, grid index, target type, each parameter's name and DbType,
 * and the connection string; parameter values play no part. Equals compares the same fields and
 * matches the parameter lists by name and DbType after sorting them by name.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

#endregion

namespace Telviren.DataHandling.SQL.Materialization
{
    public class Identity : IEquatable<Identity>
    {
        private readonly CommandType? _commandType;
        private readonly string _connectionString;
        private readonly Type _type;
        private readonly int _gridIndex;
        private readonly int _hashCode;
        private IEnumerable<IDbDataParameter> _parameters;

        /// <summary>
        /// Public construction always uses grid index 0.
        /// </summary>
        public Identity(IDbCommand command, Type type)
            : this(command, type, 0)
        {
        }

        private Identity(IDbCommand command, Type type, int gridIndex)
        {
            _commandType = command.CommandType;
            _connectionString = command.Connection.ConnectionString;
            _type = type;
            _gridIndex = gridIndex;
            // The parameters are copied into a list here, so parameters added to or removed from
            // the command later do not change this identity.
            _parameters = command.Parameters.Cast<IDbDataParameter>().ToList();
            // Standard 17/23 multiply-and-add hash combining; each field folds into the running
            // value.
            _hashCode = 17;
            _hashCode = _hashCode*23 + _commandType.GetHashCode();
            _hashCode = _hashCode*23 + _gridIndex.GetHashCode();
            _hashCode = _hashCode*23 + (_type == null ? 0 : _type.GetHashCode());

            // Null entries in the parameter collection are skipped and do not affect the hash.
            if (command.Parameters != null)
            {
                foreach (IDbDataParameter param in command.Parameters)
                {
                    if (param != null)
                    {
                        _hashCode = _hashCode*23 + param.ParameterName.GetHashCode();
                        _hashCode = _hashCode*23 + param.DbType.GetHashCode();
                    }
                }
            }

            _hashCode = _hashCode*23 + (_connectionString == null ? 0 : _connectionString.GetHashCode());
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public bool Equals(Identity other)
        {
            bool result = other != null &&
                          other._gridIndex == _gridIndex &&
                          other._type == _type &&
                          other._commandType == _commandType &&
                          _connectionString == other._connectionString;

            // Both lists are sorted by name and then compared pairwise on name and DbType.
            // Example: (@b Int32, @a String) equals (@a String, @b Int32) whatever values they
            // carry.
            result = result && _parameters.Cast<IDbDataParameter>().OrderBy(p => p.ParameterName).SequenceEqual(
                other._parameters.Cast<IDbDataParameter>().OrderBy(p => p.ParameterName), new ParameterComparer());
            return result;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an Identity becomes null and compares unequal.
            return Equals(obj as Identity);
        }

        private class ParameterComparer : IEqualityComparer<IDbDataParameter>
        {
            public bool Equals(IDbDataParameter x, IDbDataParameter y)
            {
                // Names are compared ordinally and case-sensitively.
                return string.Equals(x.ParameterName, y.ParameterName) && x.DbType == y.DbType;
            }

            public int GetHashCode(IDbDataParameter parameter)
            {
                return parameter.GetHashCode();
            }
        }
    }
}
