namespace CyvoBex.Commons
{
    public static class Const
    {
        /// <summary>
        /// Custom .NET numeric format; 1234567 renders as "1,234,567" in a comma-grouping culture,
        /// and 0 renders as "0".
        /// </summary>
        public const string FORMAT_INTERGER = "##,###,##0";

        public const char DISPLAY_FLG = '1';

        // to validate file upload (PDF)
        public const string PDF_FILE_NAME_PATTERN = @"([^/]+)\.pdf";

        //原則入力禁止なユニコードの範囲を正規表現
        public const string REGEX_JAPANESE = "/[　-〿]|[　-〿]|[぀-ゟ]|[゠-ヿ]|[\uFF00-\uFFEF]|[一-龯]|[★-☆]|[←-↕]|※/g";

        // combobox controll config
        public const int COMBOBOX_MAX_ITEM_DISPLAY = 10;
        public const int COMBOBOX_ROW_HEIGHT = 36;
        public const int COMBOBOX_MARGIN_ROOT_ELEMENT = 2;
        public const int COMBOBOX_MARGIN_BOTTOM = 2;
        public const int COMBOBOX_MARGIN_TOP = 2;

        /// <summary>
        /// Limit in seconds, so 30 means half a minute of video.
        /// </summary>
        public const int MAX_VIDEO_LENGHT = 30; //seconds

        /// <summary>
        /// Sentinel string sent in place of a null value; keep it distinct from any real input.
        /// </summary>
        public const string SW2_REGISTER_NULL = "@NULL@";

        /// <summary>
        /// The server's machineModelCategory as ReportListService reads it: HM (1) reports fuel, CM (2) fuel and DEF.
        /// </summary>
        public enum MachineType
        {
            HM = 1,
            CM = 2
        }
    }
}
