#pragma warning disable 1591

namespace CyvoBex.Resources {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AppResources_th {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal AppResources_th() {
        }

        /// <summary>
        ///  Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyvoBex.Resources.AppResources.th", typeof(AppResources_th).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  Overrides the current thread's CurrentUICulture property for all
        ///  resource lookups using this strongly typed resource class.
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

        internal static string Anketo_input_screentitle {
            get {
                return ResourceManager.GetString("Anketo_input_screentitle", resourceCulture);
            }
        }
        
        internal static string Anketo_input_companyName {
            get {
                return ResourceManager.GetString("Anketo_input_companyName", resourceCulture);
            }
        }
        
        internal static string Anketo_input_answerUser {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser", resourceCulture);
            }
        }
        
        internal static string Anketo_input_position {
            get {
                return ResourceManager.GetString("Anketo_input_position", resourceCulture);
            }
        }
        
        internal static string Anketo_input_answerUser_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser_placeholder", resourceCulture);
            }
        }
        
        internal static string Anketo_input_position_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_position_placeholder", resourceCulture);
            }
        }
        
        internal static string Anketo_input_date {
            get {
                return ResourceManager.GetString("Anketo_input_date", resourceCulture);
            }
        }
        
        internal static string Sw2_Hours {
            get {
                return ResourceManager.GetString("Sw2_Hours", resourceCulture);
            }
        }
        
        internal static string Anketo_save_btn {
            get {
                return ResourceManager.GetString("Anketo_save_btn", resourceCulture);
            }
        }
        
        internal static string Survey_Temporarily_Save_button {
            get {
                return ResourceManager.GetString("Survey_Temporarily_Save_button", resourceCulture);
            }
        }
        
        internal static string Anketo_validate_question {
            get {
                return ResourceManager.GetString("Anketo_validate_question", resourceCulture);
            }
        }
        
        internal static string Anketo_save_confirm {
            get {
                return ResourceManager.GetString("Anketo_save_confirm", resourceCulture);
            }
        }
        
        internal static string Sw2_Survey_Input_Save_Temp_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Survey_Input_Save_Temp_Confirm_Msg", resourceCulture);
            }
        }
        
        internal static string Anketo_save_success {
            get {
                return ResourceManager.GetString("Anketo_save_success", resourceCulture);
            }
        }
        
        internal static string Anketo_temp_save_success {
            get {
                return ResourceManager.GetString("Anketo_temp_save_success", resourceCulture);
            }
        }
        
        internal static string Common_Ok {
            get {
                return ResourceManager.GetString("Common_Ok", resourceCulture);
            }
        }
        
        internal static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        internal static string Common_GPS_Disabled {
            get {
                return ResourceManager.GetString("Common_GPS_Disabled", resourceCulture);
            }
        }
        
        internal static string Common_Error_JSONInvalid {
            get {
                return ResourceManager.GetString("Common_Error_JSONInvalid", resourceCulture);
            }
        }
        
        internal static string Common_Error_ExceptionMessage {
            get {
                return ResourceManager.GetString("Common_Error_ExceptionMessage", resourceCulture);
            }
        }
        
        internal static string Common_Error_ConnectingFailed {
            get {
                return ResourceManager.GetString("Common_Error_ConnectingFailed", resourceCulture);
            }
        }
        
        internal static string Common_Error_HTTPError {
            get {
                return ResourceManager.GetString("Common_Error_HTTPError", resourceCulture);
            }
        }
        
        internal static string Calendar_Today {
            get {
                return ResourceManager.GetString("Calendar_Today", resourceCulture);
            }
        }
        
        internal static string Cyvobex_app_disabled_msg {
            get {
                return ResourceManager.GetString("Cyvobex_app_disabled_msg", resourceCulture);
            }
        }
        
        internal static string Sw2_app_disabled_msg {
            get {
                return ResourceManager.GetString("Sw2_app_disabled_msg", resourceCulture);
            }
        }
    }
}
