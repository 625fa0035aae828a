/*
 * Shows the settings' Script in a Scintilla editor and writes the full text back into the settings
 * on every change, so the settings always hold what is on screen. A null Script opens as empty
 * text.
 */
using System;
using System.Windows.Forms;
using Core.Layers.Interfaces.IO;
using ScintillaNET;

namespace Core.Layers.Scripting.IronPython
{
    /// <summary>
    /// The editor of a Python layer script: the text is the settings' Script.
    /// </summary>
    internal class IronPythonGUI : UserControl
    {
        private readonly PythonScriptSettings _settings;

        public Scintilla Editor { get; private set; }

        public IronPythonGUI(ILayerScriptSettings settings)
        {
            _settings = (PythonScriptSettings)settings;
            Editor = new Scintilla { Dock = DockStyle.Fill, Text = _settings.Script ?? string.Empty };
            Editor.TextChanged += Editor_TextChanged;
            Controls.Add(Editor);
        }

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            _settings.Script = Editor.Text;
        }
    }
}
