using System.Windows.Forms;
using ObneNex.Interfaces;

namespace BaseApplication
{
    /// <summary>
    /// Holds the map control of the main window and fills itself with it.
    /// </summary>
    public class MapContainer : UserControl
    {
        private IMap _map;

        /// <summary>
        /// Setting it replaces the shown map; a map that is no Control is kept but not shown.
        /// </summary>
        public IMap Map
        {
            get { return _map; }
            set
            {
                _map = value;
                Controls.Clear();
                var control = value as Control;
                if (control != null)
                {
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                }
            }
        }
    }
}
