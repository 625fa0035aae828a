/*
 * Cursor stack with push and pop; PopCursor takes the cursor being removed.
 */
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface ICursorManager
	{
		void PushCursor(Cursor cursor);
		void PopCursor(Cursor cursor);

		void AddCursorControl(Control control);

		Cursor CurrentCursor { get; }
	}
}
