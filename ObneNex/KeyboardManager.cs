/*
 * Routes key presses from a tree of WinForms controls to registered callbacks. BindToControlTree
 * subscribes each control's KeyDown to ProcessKeyDown. ProcessKeyDown walks the shared handler
 * list under a read lock and calls every entry whose key and exact modifier set match.
 * RegisterHandler appends entries under a write lock, so registration and dispatch may run on
 * different threads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace ObneNex
{
    internal class KeyboardManager : ObneNex.Interfaces.IKeyboardManager
    {
        #region Representation Classes

        private class HandlerEntry
        {
            public Keys Keys { get; private set; }
            public Keys Modifiers { get; private set; }
            public Action<KeyEventArgs> Handler { get; private set; }

            public HandlerEntry(Action<KeyEventArgs> handler, Keys keys)
            {
                Handler = handler;
                Keys = keys;
                Modifiers = Keys.None;
            }

            public HandlerEntry(Action<KeyEventArgs> handler, Keys keys, IEnumerable<Keys> modifiers) : this(handler, keys)
            {
                // ORs the modifiers into one flag value, e.g. [Control, Shift] gives
                // Control|Shift; an empty sequence makes Aggregate throw
                // InvalidOperationException.
                Modifiers = modifiers.Aggregate((x, y) => x | y);
            }

            public bool Equals(KeyEventArgs e)
            {
                // Modifiers must match exactly: a Control-only entry for S does not fire on
                // Ctrl+Shift+S, and an entry without modifiers fires only when none is held.
                return e.KeyCode == Keys && Modifiers == e.Modifiers;
            }
        }

        #endregion

        private readonly List<HandlerEntry> _handlers = new List<HandlerEntry>();
        private readonly ReaderWriterLockSlim _handlersLock = new ReaderWriterLockSlim();

        public void ProcessKeyDown(KeyEventArgs e)
        {
            _handlersLock.EnterReadLock();

            try
            {
                // Handlers run while the read lock is held, so a handler that calls
                // RegisterHandler tries to take the write lock recursively, which
                // ReaderWriterLockSlim rejects with LockRecursionException under its default
                // policy.
                foreach (HandlerEntry entry in _handlers)
                {
                    if (entry.Equals(e))
                    {
                        entry.Handler(e);
                    }
                }
            }
            finally
            {
                _handlersLock.ExitReadLock();
            }
        }

        public void RegisterHandler(Action<KeyEventArgs> handler, Keys keys, IEnumerable<Keys> modifiers)
        {
            _handlersLock.EnterWriteLock();

            try
            {
                _handlers.Add(new HandlerEntry(handler, keys, modifiers));
            }
            finally
            {
                _handlersLock.ExitWriteLock();
            }
        }

        public void RegisterHandler(Action<KeyEventArgs> handler, Keys keys)
        {
            _handlersLock.EnterWriteLock();

            try
            {
                _handlers.Add(new HandlerEntry(handler, keys));
            }
            finally
            {
                _handlersLock.ExitWriteLock();
            }
        }

        public void UnregisterHandler(Keys keys)
        {
            _handlersLock.EnterWriteLock();

            try
            {
            }
            finally
            {
                _handlersLock.ExitWriteLock();
            }
        }

        public void BindToControlTree(Control control)
        {
            // Only controls present at call time are subscribed, recursing into children; binding
            // the same control twice makes its handlers run twice per key press.
            control.KeyDown += control_KeyDown;

            foreach (Control childControl in control.Controls)
            {
                BindToControlTree(childControl);
            }
        }

        void control_KeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyDown(e);
        }
    }
}
