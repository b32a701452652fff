/*
 * Report item kinds; values run from 0 (TIME) upward in declared order, so reordering changes
 * them.
 */
namespace CyvoBex.Models
{
    public enum ReportTypes
    {
        TIME,
        TIME_SECOND,
        TEXT,
        EDITOR,
        DATE,
        COMBOBOX,
        BUTTON,
        CHECKBOX,
        TEXT_BUTTON,
        PARTS_INFO,
        BAR_CODE,
        INSPECTION_RESULT,
        PARTS_LIST,
        PARTS_ADD,
        FILE_LIST,
        SIGN
    }
}
