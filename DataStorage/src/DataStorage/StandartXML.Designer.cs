namespace DataStorage {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StandartXML {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StandartXML() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataStorage.StandartXML", typeof(StandartXML).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot; ?&gt;
        ///&lt;root&gt;
        ///	&lt;tftp-settings&gt;
        ///		&lt;config&gt;
        ///			&lt;UsedNIC value=&quot;Any&quot;/&gt;
        ///			&lt;RootDir value=&quot;&quot;/&gt;
        ///			&lt;SelectedLanguage value=&quot;en&quot; /&gt;
        ///			&lt;ReceiveOnly value=&quot;False&quot;/&gt;
        ///			&lt;TransmitOnly value=&quot;False&quot;/&gt;
        ///			&lt;AllowAllIP value=&quot;True&quot;/&gt;
        ///			&lt;AutoSystemStartUp value=&quot;False&quot;/&gt;
        ///			&lt;TaskTray value=&quot;False&quot;/&gt;
        ///			&lt;RenameExistingFiles value=&quot;False&quot;/&gt;
        ///			&lt;ForceAsciiErrorMessages value=&quot;False&quot;/&gt;
        ///			&lt;Timeout value=&quot;3&quot;/&gt;
        ///			&lt;Retries value=&quot;6&quot;/&gt;
        ///		&lt;/config [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string TFTSettings {
            get {
                return ResourceManager.GetString("TFTSettings", resourceCulture);
            }
        }
    }
}
