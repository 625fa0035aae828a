/*
 * Reports the open recording's file and the current frame number.
 */
namespace ObneNex.Interfaces
{
	public interface IRecordingInfoProvider
	{
		string CurrentFile { get; }
		int CurrentFrameNr { get; }
	}
}
