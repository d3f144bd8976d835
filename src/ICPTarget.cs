/*
 * Declares what a runnable target offers: loading a program, setting cycle times and start
 * addresses per task, run, pause and stop control, status and clock queries, and events around
 * cycles, code errors, breakpoints and stops.
 */
using System.Xml;
using System.Xml.XPath;
using VMClass;

namespace CPSim
{
    public interface ICPTarget
    {
        event CodeErrorEvent OnCodeError;
        event CycleStartEvent OnCycleStart;
        event CycleEndEvent OnCycleEnd;
        event BreakpointEvent OnBreakpoint;
        event StoppedEvent OnStopped;

        string Name
        {
            get;
        }
        int LoadProgram(string sProgramName, int datasize);
        void SetTaskCycle(uint cycle, int task);		
        void SetCycleStart(ushort addr, int task);
        int GetCycles();
        uint GetStatus1();
        ulong GetSystemClock();
        ushort GetProgramCRC();
        int Run(byte mode);
        int Stop();
        int Pause(bool bPause);
        bool IsOnLine();
        void Configure();
        /// <summary>
        /// Every getter and setter takes a ushort address, so data access spans 0 to 65535 at each
        /// width.
        /// </summary>
        byte GetDataByte(ushort addr);
        ushort GetDataWord(ushort addr);
        uint GetDataDWord(ushort addr);
        ulong GetDataLWord(ushort addr);
        float GetDataReal(ushort addr);
        double GetDataLReal(ushort addr);
        void SetDataByte(ushort addr, byte val);
        void SetDataWord(ushort addr, ushort val);
        void SetDataDWord(ushort addr, uint val);
        void SetDataLWord(ushort addr, ulong val);
        void SetDataReal(ushort addr, float val);
        void SetDataLReal(ushort addr, double val);
        /// <summary>
        /// State is written through an XmlWriter and restored from an XPathNavigator node.
        /// </summary>
        bool SaveState(XmlWriter writer);
        bool RestoreState(XPathNavigator node);
        bool GetCapability(string cap);
    }
}
