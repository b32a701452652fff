namespace CyvoBex.Resources {
    using System;
    
    
    /// <summary>
    ///   โครงสร้างแบบอ้างอิงที่มีการพิมพ์แบบระดับสูงสำหรับการค้นหาข้อมูลในสตริง
    /// </summary>
    // StronglyTypedResourceBuilder เครื่องกำเนิดอัตโนมัติผ่านเครื่องมือเช่น ResGen หรือ Visual Studio
    // เพื่อเพิ่มหรือลบสมาชิก ให้แก้ไขไฟล์ .ResX ของคุณจากนั้นเรียกใช้ ResGen ใหม่
    // ด้วยตัวเลือก /str หรือสร้าง VS Core ของสร้างเว็บโปรเจ็กของคุณใหม่
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources_zh {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_zh() {
        }
        
        /// <summary>
        ///   ส่งคืนอินสแตนซ์ ResourceManager ที่แคชไว้ซึ่งใช้โดยคลาสนี้
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyvoBex.Resources.AppResources.zh", typeof(AppResources_zh).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   แทนที่คุณสมบัติ CurrentUICulture ของเธรดปัจจุบันสำหรับทั้งหมด
        ///   การค้นหาทรัพยากรที่ดำเนินการโดยใช้คลาสทรัพยากรการพิมพ์ที่รุนแรง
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
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_screentitle
        /// </summary>
        internal static string Anketo_input_screentitle {
            get {
                return ResourceManager.GetString("Anketo_input_screentitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_companyName
        /// </summary>
        internal static string Anketo_input_companyName {
            get {
                return ResourceManager.GetString("Anketo_input_companyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_answerUser
        /// </summary>
        internal static string Anketo_input_answerUser {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_position
        /// </summary>
        internal static string Anketo_input_position {
            get {
                return ResourceManager.GetString("Anketo_input_position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_answerUser_placeholder
        /// </summary>
        internal static string Anketo_input_answerUser_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser_placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_position_placeholder
        /// </summary>
        internal static string Anketo_input_position_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_position_placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_input_date
        /// </summary>
        internal static string Anketo_input_date {
            get {
                return ResourceManager.GetString("Anketo_input_date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Sw2_Hours
        /// </summary>
        internal static string Sw2_Hours {
            get {
                return ResourceManager.GetString("Sw2_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_save_btn
        /// </summary>
        internal static string Anketo_save_btn {
            get {
                return ResourceManager.GetString("Anketo_save_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Survey_Temporarily_Save_button
        /// </summary>
        internal static string Survey_Temporarily_Save_button {
            get {
                return ResourceManager.GetString("Survey_Temporarily_Save_button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_validate_question
        /// </summary>
        internal static string Anketo_validate_question {
            get {
                return ResourceManager.GetString("Anketo_validate_question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_save_confirm
        /// </summary>
        internal static string Anketo_save_confirm {
            get {
                return ResourceManager.GetString("Anketo_save_confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Sw2_Survey_Input_Save_Temp_Confirm_Msg
        /// </summary>
        internal static string Sw2_Survey_Input_Save_Temp_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Survey_Input_Save_Temp_Confirm_Msg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_save_success
        /// </summary>
        internal static string Anketo_save_success {
            get {
                return ResourceManager.GetString("Anketo_save_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Anketo_temp_save_success
        /// </summary>
        internal static string Anketo_temp_save_success {
            get {
                return ResourceManager.GetString("Anketo_temp_save_success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Ok
        /// </summary>
        internal static string Common_Ok {
            get {
                return ResourceManager.GetString("Common_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Cancel
        /// </summary>
        internal static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_GPS_Disabled
        /// </summary>
        internal static string Common_GPS_Disabled {
            get {
                return ResourceManager.GetString("Common_GPS_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Error_JSONInvalid
        /// </summary>
        internal static string Common_Error_JSONInvalid {
            get {
                return ResourceManager.GetString("Common_Error_JSONInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Error_ExceptionMessage
        /// </summary>
        internal static string Common_Error_ExceptionMessage {
            get {
                return ResourceManager.GetString("Common_Error_ExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Error_ConnectingFailed
        /// </summary>
        internal static string Common_Error_ConnectingFailed {
            get {
                return ResourceManager.GetString("Common_Error_ConnectingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Common_Error_HTTPError
        /// </summary>
        internal static string Common_Error_HTTPError {
            get {
                return ResourceManager.GetString("Common_Error_HTTPError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Calendar_Today
        /// </summary>
        internal static string Calendar_Today {
            get {
                return ResourceManager.GetString("Calendar_Today", resourceCulture);
            }
        }

        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Cyvobex_app_disabled_msg
        /// </summary>
        internal static string Cyvobex_app_disabled_msg {
            get {
                return ResourceManager.GetString("Cyvobex_app_disabled_msg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ค้นหาสตริงที่แปลงซึ่งมีชื่อ Sw2_app_disabled_msg
        /// </summary>
        internal static string Sw2_app_disabled_msg {
            get {
                return ResourceManager.GetString("Sw2_app_disabled_msg", resourceCulture);
            }
        }
    }
}
