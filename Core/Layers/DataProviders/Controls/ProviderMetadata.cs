/*
 * Holds a provider's file-input flag, dialog filter and web default address. Constructors left
 * without a filter use the all-files filter.
 */
namespace Core.Layers.DataProviders.Controls
{
    internal class ProviderMetadata
    {
        public ProviderMetadata()
        {
            HasFileInput = true;
            Filter = "All files (*.*)|*.*";//default filter
        }

        /// <summary>
        /// File input may be switched off here while the filter still falls back to all files.
        /// </summary>
        public ProviderMetadata(bool hasFileInput)
        {
            HasFileInput = hasFileInput;
            Filter = "All files (*.*)|*.*";
        }

        public ProviderMetadata(bool hasFileInput, string filter)
        {
            HasFileInput = hasFileInput;
            Filter = filter;
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public bool HasFileInput
        {
            get;
            private set;
        }

        public string Filter
        {
            get;
            set;
        }

        //Default url for web services 
        public string DefaultUrl
        {
            get;
            set;
        }
    }
}
