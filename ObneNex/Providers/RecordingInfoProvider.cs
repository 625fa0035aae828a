/*
 * Reports the current file and frame number by reading them from the mediator on every access, so
 * nothing is cached and values track the mediator.
 */
using Core.Layers.Interfaces;
using ObneNex.Interfaces;

using ObneNex.Properties;

namespace ObneNex.Providers
{
	/// <summary>
	/// class providing access to recording informations
	/// </summary>
	internal class RecordingInfoProvider : IRecordingInfoProvider
    {
		private readonly IMediator _mediator;

        public RecordingInfoProvider(IMediator mediator)
        {
			_mediator = mediator;
		}

		public string CurrentFile { get { return _mediator.CurrentFile; } }

		public int CurrentFrameNr { get { return _mediator.CurrentFrameNr; } }
	}
}
