/*
 * A non-generic base, plus a generic descriptor whose IdentityStorer writes a long identity value
 * back into an entity.
 */
#region using

using System;

#endregion

namespace Telviren.DataHandling.SQL.Metadata
{
    public class SQLPersistableDescriptor
    {

    }

    public class SQLPersistableDescriptor<T> : SQLPersistableDescriptor
    {
        #region Public properties

        public Action<T, long> IdentityStorer;

        #endregion
    }
}
