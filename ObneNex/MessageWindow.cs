/*
 * Creates a hidden window that takes a custom user message holding a latitude and longitude, asks
 * the controller for the matching frame and jumps to it. Every message, handled or not, then goes
 * on to the base window procedure.
 */
using System.Windows.Forms;
using ObneNex.Interfaces;

namespace ObneNex
{
	class MessageWindow : NativeWindow
	{
		private enum UserMessage
		{
			GotoCoordinate = WM_USER + 0x0001
		}

		private const int WM_USER = 0x0400;

		private const int HWND_MESSAGE = -3;

		private readonly ObneNexController _controller;

		public MessageWindow(ObneNexController controller)
		{
			_controller = controller;

			CreateParams cp = new CreateParams
			{
				// A message-only window exists on Windows only; elsewhere a hidden top-level window
				// takes the messages.
				Parent = System.Environment.OSVersion.Platform == System.PlatformID.Win32NT ? (System.IntPtr)HWND_MESSAGE : System.IntPtr.Zero,
				Caption = "ObneNex message window"
			};

			CreateHandle(cp);
		}

		protected override void WndProc(ref Message m)
		{
			switch ((UserMessage)m.Msg)
			{
				case UserMessage.GotoCoordinate:
					HandleGotoCoordinates(m);
					break;
			}

			base.WndProc(ref m);
		}

		private void HandleGotoCoordinates(Message m)
		{
			float lat = IntPtrToFloat(m.LParam);
			float lon = IntPtrToFloat(m.WParam);

			int frame = _controller.Frame(lon, lat);

			// A negative frame means no match, and nothing moves.
			if (frame >= 0)
				_controller.GotoFrame(frame);
		}

		/// <summary>
		/// Reinterprets the low 32 bits of the value as the bits of a float rather than converting
		/// the number, so the sender must pack each coordinate's float bits into the parameter;
		/// bits 0x3F800000 give 1.0.
		/// </summary>
		private unsafe float IntPtrToFloat(System.IntPtr ptr)
		{
			int lparam = unchecked((int)ptr.ToInt64());

			return *(float*)&lparam;
		}
	}
}
