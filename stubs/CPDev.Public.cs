// Stand-in for the outside library CPDev.Public: the elementary type codes that
// ICPSim_TargetExtension.SetData and GetData switch on, and nothing more.
namespace CPDev.Public
{
    public enum CPTypes
    {
        BOOL, BYTE, USINT, SINT, WORD, UINT, INT, UDINT, TIME_OF_DAY, TOD, TIME, DWORD, DINT, FTIME,
        LWORD, ULINT, DATE_AND_TIME, LINT, REAL, LREAL, STRING, Custom1
    }
}
