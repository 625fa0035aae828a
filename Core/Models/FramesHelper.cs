/*
 * Copies a template Frames database into the given folder when it is missing, then inserts named
 * recordings with fresh ids and their frame rows through two table adapters.
 */
namespace Core.Models
{
	using System;
	using System.Data.SqlClient;
	using System.IO;
	using Core.Models.NewFramesDataSetTableAdapters;

	public class FramesHelper
	{
		private SqlConnection connection;
		private string connectionString;
		private OpnamesTableAdapter oa = new OpnamesTableAdapter();
		private FramesDataTableAdapter fa = new FramesDataTableAdapter();
		private NewFramesDataSet ds = new NewFramesDataSet();
		
		public FramesHelper(string path)
		{
			
			string newPath = Path.Combine(path, @"Frames.mdf");
			// The template Frames.mdf is resolved against the working directory and copied only
			// when no copy exists, so existing data is never overwritten.
			if (File.Exists(newPath) == false)
			{
				File.Copy("Frames.mdf", newPath);
			}

			connectionString = @"Data Source=.\Spatial;AttachDbFilename=" + newPath + ";Integrated Security=True;User Instance=True";
			oa.Connection = new SqlConnection(connectionString);
			fa.Connection = new SqlConnection(connectionString);
		}

		public Guid InsertRecording(string name)
		{
			// The generated id is returned so frame rows can reference this recording.
			Guid id = Guid.NewGuid();
			
			oa.Insert(id, name);
			return id;
		}

		public void InsertFrameData(Guid id, string file, decimal offset)
		{

			fa.Insert(id, file, offset);
		}


	  
	}
}
