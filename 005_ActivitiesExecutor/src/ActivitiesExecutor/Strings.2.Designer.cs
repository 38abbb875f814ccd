namespace ActivitiesExecutor {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Resources {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(bd.lp(13945), typeof(Strings).Assembly);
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
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MessageC {
            get {
                return Resources.GetString(bd.lp(13842), resourceCulture);
            }
        }
        
        internal static string MessageD {
            get {
                return Resources.GetString(bd.lp(13879), resourceCulture);
            }
        }
        
        internal static string MessageE {
            get {
                return Resources.GetString(bd.lp(13866), resourceCulture);
            }
        }
        
        internal static string MessageF {
            get {
                return Resources.GetString(bd.lp(14273), resourceCulture);
            }
        }
        
        internal static string MessageG {
            get {
                return Resources.GetString(bd.lp(14332), resourceCulture);
            }
        }
        
        internal static string MessageH {
            get {
                return Resources.GetString(bd.lp(14315), resourceCulture);
            }
        }
        
        internal static string MessageI {
            get {
                return Resources.GetString(bd.lp(14211), resourceCulture);
            }
        }
        
        internal static string MessageJ {
            get {
                return Resources.GetString(bd.lp(14270), resourceCulture);
            }
        }
        
        internal static string MessageK {
            get {
                return Resources.GetString(bd.lp(14161), resourceCulture);
            }
        }
        
        internal static string MessageL {
            get {
                return Resources.GetString(bd.lp(14158), resourceCulture);
            }
        }
        
        internal static string MessageM {
            get {
                return Resources.GetString(bd.lp(14101), resourceCulture);
            }
        }
        
        internal static string MessageN {
            get {
                return Resources.GetString(bd.lp(14083), resourceCulture);
            }
        }
        
        internal static string MessageO {
            get {
                return Resources.GetString(bd.lp(14139), resourceCulture);
            }
        }
        
        internal static string MessageP {
            get {
                return Resources.GetString(bd.lp(13532), resourceCulture);
            }
        }
        
        internal static string MessageQ {
            get {
                return Resources.GetString(bd.lp(13514), resourceCulture);
            }
        }
        
        internal static string MessageR {
            get {
                return Resources.GetString(bd.lp(13536), resourceCulture);
            }
        }
        
        internal static string MessageS {
            get {
                return Resources.GetString(bd.lp(13451), resourceCulture);
            }
        }
        
        internal static string DuplicateActivity {
            get {
                return Resources.GetString(bd.lp(13486), resourceCulture);
            }
        }
        
        internal static string ActivityNotFound {
            get {
                return Resources.GetString(bd.lp(13384), resourceCulture);
            }
        }
        
        internal static string MessageV {
            get {
                return Resources.GetString(bd.lp(13423), resourceCulture);
            }
        }
        
        internal static string InvalidTransition {
            get {
                return Resources.GetString(bd.lp(13325), resourceCulture);
            }
        }
        
        internal static string ShutdownNotFinal {
            get {
                return Resources.GetString(bd.lp(13780), resourceCulture);
            }
        }
        
        internal static string MessageY {
            get {
                return Resources.GetString(bd.lp(13799), resourceCulture);
            }
        }
    }
}
