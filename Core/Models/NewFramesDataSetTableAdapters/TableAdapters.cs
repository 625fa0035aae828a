using System;
using System.Data;
using System.Data.SqlClient;

namespace Core.Models.NewFramesDataSetTableAdapters
{
    /// <summary>
    /// Writes recordings into the Opnames table of the frames database.
    /// </summary>
    public class OpnamesTableAdapter
    {
        public SqlConnection Connection { get; set; }

        /// <summary>
        /// Inserts one recording; returns the number of rows written.
        /// </summary>
        public int Insert(Guid ID, string Name)
        {
            return Adapters.Execute(Connection, "INSERT INTO [Opnames] ([ID], [Name]) VALUES (@ID, @Name)",
                new SqlParameter("@ID", ID), new SqlParameter("@Name", (object)Name ?? DBNull.Value));
        }
    }

    /// <summary>
    /// Writes the frame files of a recording into the FramesData table of the frames database.
    /// </summary>
    public class FramesDataTableAdapter
    {
        public SqlConnection Connection { get; set; }

        /// <summary>
        /// Inserts one frame file at its byte offset for the recording Opname; returns the number
        /// of rows written.
        /// </summary>
        public int Insert(Guid Opname, string File, decimal Offset)
        {
            return Adapters.Execute(Connection, "INSERT INTO [FramesData] ([Opname], [File], [Offset]) VALUES (@Opname, @File, @Offset)",
                new SqlParameter("@Opname", Opname), new SqlParameter("@File", (object)File ?? DBNull.Value), new SqlParameter("@Offset", Offset));
        }
    }

    internal static class Adapters
    {
        /// <summary>
        /// Runs the command, opening the connection for it when it is closed and closing it again
        /// afterwards.
        /// </summary>
        internal static int Execute(SqlConnection connection, string sql, params SqlParameter[] parameters)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                bool wasClosed = connection.State == ConnectionState.Closed;
                if (wasClosed)
                {
                    connection.Open();
                }
                try
                {
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    if (wasClosed)
                    {
                        connection.Close();
                    }
                }
            }
        }
    }
}
