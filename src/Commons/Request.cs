namespace CyvoBex.Commons
{
    /// <summary>
    /// Values of the Sw2 requests and replies that the services compare with (used through
    /// <c>using static CyvoBex.Commons.Request;</c>).
    /// </summary>
    public static class Request
    {
        public static class Common
        {
            /// <summary>surveyFlg of a machine row: 1 when a survey can be entered for it.</summary>
            public enum SERVEY_FLAG
            {
                OFF = 0,
                ON = 1
            }

            /// <summary>reportFlg of a machine row: 1 when reports can be written for it.</summary>
            public enum REPORT_FLAG
            {
                OFF = 0,
                ON = 1
            }

            /// <summary>statusCode of a Sw2 reply (FreeInputListService): SUCCESS is ErrorCode.OK, NO_DATA_FOUND is SW2_Data_Not_Found.</summary>
            public enum ERROR_CODE
            {
                SUCCESS = 1000,
                NO_DATA_FOUND = 1706
            }
        }
    }
}
