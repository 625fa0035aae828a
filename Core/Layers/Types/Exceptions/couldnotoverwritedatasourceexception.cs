/*
 * Exception for a data source that cannot be overwritten; its ToString returns a message built
 * from the text or file it is given.
 */
using System;
using System.IO;

namespace Core.Layers.Types.Exceptions
{
    public class CouldNotOverwriteDataSourceException : Exception
    {
        private string _message;

        public CouldNotOverwriteDataSourceException(string message)
        {
            // A null message falls back to a generic text instead of leaving the message empty.
            _message = (message != null) ? message : "Could not overwrite the datasource.";
        }

        public CouldNotOverwriteDataSourceException(FileInfo file)
        {
            // Given a file, the message reports the full path of the file that already exists; a
            // null file falls back to the generic text.
            _message = (file != null) ? " The file :" + file.FullName + " already exists." : "Could not overwrite the datasource.";
        }

        public override string ToString()
        {
            return _message;
        }

    }
}
