namespace Core.Maps.SMap.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bing Aerial")]
        public string BING_AERIAL_DESCRIPTION {
            get {
                return ((string)(this["BING_AERIAL_DESCRIPTION"]));
            }
            set {
                this["BING_AERIAL_DESCRIPTION"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BING_STAGING {
            get {
                return ((bool)(this["BING_STAGING"]));
            }
            set {
                this["BING_STAGING"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_BING_MAPS_KEY")]
        public string BING_TOKEN {
            get {
                return ((string)(this["BING_TOKEN"]));
            }
            set {
                this["BING_TOKEN"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Openstreet Map")]
        public string OSM_DESCRIPTION {
            get {
                return ((string)(this["OSM_DESCRIPTION"]));
            }
            set {
                this["OSM_DESCRIPTION"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bing Hybrid")]
        public string BING_HYBRID_DESCRIPTION {
            get {
                return ((string)(this["BING_HYBRID_DESCRIPTION"]));
            }
            set {
                this["BING_HYBRID_DESCRIPTION"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bing Roads")]
        public string BING_ROADS_DESCRIPTION {
            get {
                return ((string)(this["BING_ROADS_DESCRIPTION"]));
            }
            set {
                this["BING_ROADS_DESCRIPTION"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No background")]
        public string NOLAYER_DESCRIPTION {
            get {
                return ((string)(this["NOLAYER_DESCRIPTION"]));
            }
            set {
                this["NOLAYER_DESCRIPTION"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\data\\tiles")]
        public string OSM_TILE_PATH {
            get {
                return ((string)(this["OSM_TILE_PATH"]));
            }
            set {
                this["OSM_TILE_PATH"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Google Maps Satellite")]
        public string GOOGLE_MAPS_SATELLITE {
            get {
                return ((string)(this["GOOGLE_MAPS_SATELLITE"]));
            }
            set {
                this["GOOGLE_MAPS_SATELLITE"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Google Maps")]
        public string GOOGLE_MAPS_MAP {
            get {
                return ((string)(this["GOOGLE_MAPS_MAP"]));
            }
            set {
                this["GOOGLE_MAPS_MAP"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Google Maps Labels")]
        public string GOOGLE_MAPS_LABELS {
            get {
                return ((string)(this["GOOGLE_MAPS_LABELS"]));
            }
            set {
                this["GOOGLE_MAPS_LABELS"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Google Maps Terrain")]
        public string GOOGLE_MAPS_TERRAIN {
            get {
                return ((string)(this["GOOGLE_MAPS_TERRAIN"]));
            }
            set {
                this["GOOGLE_MAPS_TERRAIN"] = value;
            }
        }
    }
}
