/*
 * Typed application settings backed by ApplicationSettingsBase. They hold the service URL and the
 * user name and password that Manager sends with its service calls. Values come from the
 * configuration files, or from the DefaultSettingValue attributes when none is stored.
 */
namespace Core.Utils.Frame.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12" +
            ".0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance, wrapped by Synchronized so its setting values can be read and
        /// written from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped, so it has no setter and is read-only at run time. The WebServiceUrl
        /// marker flags it as a web service address setting.
        /// </summary>
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8084/geoviewer/Manager")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string Core_Utils_Frame_nu_telviren_geoviewer_Manager_ManagerService {
            get {
                return ((string)(this["Core_Utils_Frame_nu_telviren_geoviewer_Manager_ManagerService"]));
            }
        }
        
        /// <summary>
        /// User-scoped, so it can be changed at run time and saved per user through the inherited
        /// Save method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("telviren")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string WEBSERVICE_USERNAME {
            get {
                return ((string)(this["WEBSERVICE_USERNAME"]));
            }
            set {
                this["WEBSERVICE_USERNAME"] = value;
            }
        }
        
        /// <summary>
        /// User-scoped like the user name. Manager reads it on each call, so a change affects the
        /// next request.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WEBSERVICE_PASSWORD>")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string WEBSERVICE_PASSWORD {
            get {
                return ((string)(this["WEBSERVICE_PASSWORD"]));
            }
            set {
                this["WEBSERVICE_PASSWORD"] = value;
            }
        }
    }
}
