namespace Core.Views.OpenGL.Resources {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class GenericView : global::System.Configuration.ApplicationSettingsBase {
        
        private static GenericView defaultInstance = ((GenericView)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new GenericView())));
        
        public static GenericView Default {
            get {
                return defaultInstance;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600x400;800x600;1024x768;1280x960;1280x1024;1600x1200;1920x1080;1920x1200")]
        public string AvailableSnapShotSizes {
            get {
                return ((string)(this["AvailableSnapShotSizes"]));
            }
            set {
                this["AvailableSnapShotSizes"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1600, 1200")]
        public global::System.Drawing.Size ScreenShotSize {
            get {
                return ((global::System.Drawing.Size)(this["ScreenShotSize"]));
            }
            set {
                this["ScreenShotSize"] = value;
            }
        }
    }
}
