namespace miCitaPrevia.Resx {
    /// <summary>
    ///  Clase de recursos fuertemente tipados, para buscar las cadenas traducidas, etc.
    /// </summary>
    // StronglyTypedResourceBuilder automáticamente ha generado esta clase
    // a través de una herramienta como ResGen o Visual Studio.
    // Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
    // con la opción /str o recompile su proyecto de VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources_en {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_en() {
        }
        
        /// <summary>
        ///  Devuelve la instancia de ResourceManager almacenada en caché utilizada por esta clase.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("miCitaPrevia.Resx.AppResources.en", typeof(AppResources_en).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  Reemplaza la propiedad CurrentUICulture del subproceso actual para todas las
        ///  búsquedas de recursos mediante esta clase de recurso fuertemente tipado.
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
        
        internal static string AppTitle {
            get {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }
        
        internal static string noconectivity {
            get {
                return ResourceManager.GetString("noconectivity", resourceCulture);
            }
        }
        
        internal static string information {
            get {
                return ResourceManager.GetString("information", resourceCulture);
            }
        }
        
        internal static string aceptar {
            get {
                return ResourceManager.GetString("aceptar", resourceCulture);
            }
        }
        
        internal static string cancelar {
            get {
                return ResourceManager.GetString("cancelar", resourceCulture);
            }
        }
        
        internal static string next {
            get {
                return ResourceManager.GetString("next", resourceCulture);
            }
        }
        
        internal static string cerrar {
            get {
                return ResourceManager.GetString("cerrar", resourceCulture);
            }
        }
        
        internal static string reintentar {
            get {
                return ResourceManager.GetString("reintentar", resourceCulture);
            }
        }
        
        internal static string hecho {
            get {
                return ResourceManager.GetString("hecho", resourceCulture);
            }
        }
        
        internal static string loaddata {
            get {
                return ResourceManager.GetString("loaddata", resourceCulture);
            }
        }
        
        internal static string HomeTitle {
            get {
                return ResourceManager.GetString("HomeTitle", resourceCulture);
            }
        }
        
        internal static string FavoriteTitle {
            get {
                return ResourceManager.GetString("FavoriteTitle", resourceCulture);
            }
        }
        
        internal static string LabelIdentif {
            get {
                return ResourceManager.GetString("LabelIdentif", resourceCulture);
            }
        }
        
        internal static string ciprequired {
            get {
                return ResourceManager.GetString("ciprequired", resourceCulture);
            }
        }
        
        internal static string autenticando {
            get {
                return ResourceManager.GetString("autenticando", resourceCulture);
            }
        }
        
        internal static string CheckConect {
            get {
                return ResourceManager.GetString("CheckConect", resourceCulture);
            }
        }
        
        internal static string infobadapp {
            get {
                return ResourceManager.GetString("infobadapp", resourceCulture);
            }
        }
        
        internal static string opciones {
            get {
                return ResourceManager.GetString("opciones", resourceCulture);
            }
        }
        
        internal static string security {
            get {
                return ResourceManager.GetString("security", resourceCulture);
            }
        }
        
        internal static string asignpwd {
            get {
                return ResourceManager.GetString("asignpwd", resourceCulture);
            }
        }
        
        internal static string resetpwd {
            get {
                return ResourceManager.GetString("resetpwd", resourceCulture);
            }
        }
        
        internal static string touchid {
            get {
                return ResourceManager.GetString("touchid", resourceCulture);
            }
        }
        
        internal static string news {
            get {
                return ResourceManager.GetString("news", resourceCulture);
            }
        }
        
        internal static string help {
            get {
                return ResourceManager.GetString("help", resourceCulture);
            }
        }
        
        internal static string policy {
            get {
                return ResourceManager.GetString("policy", resourceCulture);
            }
        }
        
        internal static string about {
            get {
                return ResourceManager.GetString("about", resourceCulture);
            }
        }
        
        internal static string contraseñanew {
            get {
                return ResourceManager.GetString("contraseñanew", resourceCulture);
            }
        }
        
        internal static string contraseñaconf {
            get {
                return ResourceManager.GetString("contraseñaconf", resourceCulture);
            }
        }
        
        internal static string contrabadconf {
            get {
                return ResourceManager.GetString("contrabadconf", resourceCulture);
            }
        }
        
        internal static string entrytouchid {
            get {
                return ResourceManager.GetString("entrytouchid", resourceCulture);
            }
        }
        
        internal static string contraseña {
            get {
                return ResourceManager.GetString("contraseña", resourceCulture);
            }
        }
        
        internal static string passworderror {
            get {
                return ResourceManager.GetString("passworderror", resourceCulture);
            }
        }
        
        internal static string contraseñahint {
            get {
                return ResourceManager.GetString("contraseñahint", resourceCulture);
            }
        }
        
        internal static string resetpassword {
            get {
                return ResourceManager.GetString("resetpassword", resourceCulture);
            }
        }
        
        internal static string resetpasswordI {
            get {
                return ResourceManager.GetString("resetpasswordI", resourceCulture);
            }
        }
        
        internal static string pwdfortouchid {
            get {
                return ResourceManager.GetString("pwdfortouchid", resourceCulture);
            }
        }
        
        internal static string logininfo {
            get {
                return ResourceManager.GetString("logininfo", resourceCulture);
            }
        }
    }
}
