/*
 * Keeps a stack of cursors and sets the top one on every registered control whenever a cursor is
 * pushed or popped; an empty stack falls back to the default cursor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObneNex.Interfaces;
using Cursor = System.Windows.Forms.Cursor;

namespace ObneNex
{
  internal class CursorManager : ICursorManager
  {
    private readonly List<Cursor> _cursors = new List<Cursor>();
    private readonly object _lock = new object();
    private readonly List<Control> _cursorControls = new List<Control>();

    public Cursor CurrentCursor { get; private set; }

    public void PushCursor(Cursor cursor)
    {
      lock (_lock)
      {
        _cursors.Add(cursor);
        CurrentCursor = cursor;
        ApplyCurrentCursor();
      }
    }

    public void PopCursor(Cursor cursor)
    {
      lock (_lock)
      {
        // Removes only the newest matching entry, so nested pushes of the same cursor unwind one
        // at a time; an unknown cursor changes nothing.
        var index = _cursors.LastIndexOf(cursor);
        if (index >= 0)
          _cursors.RemoveAt(index);

        CurrentCursor = _cursors.Count > 0 ? _cursors.Last() : Cursors.Default;
        ApplyCurrentCursor();
      }
    }

    public void AddCursorControl(Control control) {
      lock (_lock)
      {
        // A newly added control gets no cursor until the next push or pop.
        _cursorControls.Add(control);
      }
    }

    private void ApplyCurrentCursor()
    {
      foreach (var control in _cursorControls)
      {
        control.Cursor = CurrentCursor;
      }
    }
  }
}
