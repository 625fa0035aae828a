/*
 * Maps keys, optionally combined with modifier keys, to handlers. Key-down events arrive through
 * ProcessKeyDown or by binding to a control tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface IKeyboardManager
	{
		void RegisterHandler(Action<KeyEventArgs> handler, Keys keys);
		void RegisterHandler(Action<KeyEventArgs> handler, Keys keys, IEnumerable<Keys> modifiers);
		void UnregisterHandler(Keys keys);

		void ProcessKeyDown(KeyEventArgs e);
		void BindToControlTree(Control control);
	}
}
