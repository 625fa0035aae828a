/*
 * Holds one grouped row: camera id, frame id and feature count.
 */
namespace Telviren.DataHandling.ORM.BasicQueries
{
	public class CamFrameFeatureCount
	{
		public int CamId
		{
			get;
			set;
		}

		public int FrameId
		{
			get;
			set;
		}

		public int Count
		{
			get;
			set;
		}
	}
}
