// Stand-in for the outside library VMClass: the delegates of ICPTarget's events, the watch
// entry type, and a plain stand-in for the virtual machine (the device that runs the program).
// Only its data memory is real: 64 KiB per task, values little-endian, a string stored as its
// length byte then its characters. It runs no program; its other members do the least that
// lets a caller run.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using CPSim;

namespace VMClass
{
    public delegate void CodeErrorEvent(string message);
    public delegate void CycleStartEvent();
    public delegate void CycleEndEvent();
    public delegate void BreakpointEvent();
    public delegate void StoppedEvent();

    public class Watch_BIO
    {
    }

    public class VirtualMachine : ICPSim_Target
    {
        private Dictionary<int, byte[]> taskMemory = new Dictionary<int, byte[]>();
        private byte[] memory;

        public VirtualMachine()
        {
            SelectTask(0);
        }

        public event CodeErrorEvent OnCodeError { add { } remove { } }
        public event CycleStartEvent OnCycleStart { add { } remove { } }
        public event CycleEndEvent OnCycleEnd { add { } remove { } }
        public event BreakpointEvent OnBreakpoint { add { } remove { } }
        public event StoppedEvent OnStopped { add { } remove { } }

        public string Name
        {
            get { return "VirtualMachine"; }
        }

        public void SelectTask(int task)
        {
            if (!taskMemory.TryGetValue(task, out memory))
            {
                memory = new byte[0x10000];
                taskMemory.Add(task, memory);
            }
        }

        private ulong Read(ushort addr, int size)
        {
            ulong val = 0;
            for (int i = size - 1; i >= 0; i--)
                val = (val << 8) | memory[addr + i];
            return val;
        }

        private void Write(ushort addr, ulong val, int size)
        {
            if (addr + size > memory.Length)
                throw new IndexOutOfRangeException();
            for (int i = 0; i < size; i++)
                memory[addr + i] = (byte)(val >> (8 * i));
        }

        public byte GetDataByte(ushort addr) { return (byte)Read(addr, 1); }
        public ushort GetDataWord(ushort addr) { return (ushort)Read(addr, 2); }
        public uint GetDataDWord(ushort addr) { return (uint)Read(addr, 4); }
        public ulong GetDataLWord(ushort addr) { return Read(addr, 8); }
        public float GetDataReal(ushort addr) { return BitConverter.ToSingle(BitConverter.GetBytes(GetDataDWord(addr)), 0); }
        public double GetDataLReal(ushort addr) { return BitConverter.Int64BitsToDouble((long)Read(addr, 8)); }
        public void SetDataByte(ushort addr, byte val) { Write(addr, val, 1); }
        public void SetDataWord(ushort addr, ushort val) { Write(addr, val, 2); }
        public void SetDataDWord(ushort addr, uint val) { Write(addr, val, 4); }
        public void SetDataLWord(ushort addr, ulong val) { Write(addr, val, 8); }
        public void SetDataReal(ushort addr, float val) { Write(addr, BitConverter.ToUInt32(BitConverter.GetBytes(val), 0), 4); }
        public void SetDataLReal(ushort addr, double val) { Write(addr, (ulong)BitConverter.DoubleToInt64Bits(val), 8); }

        public string GetDataString(ushort addr)
        {
            char[] text = new char[memory[addr]];
            for (int i = 0; i < text.Length; i++)
                text[i] = (char)memory[addr + 1 + i];
            return new string(text);
        }

        public void SetDataString(ushort addr, string val)
        {
            if (val.Length > 255 || addr + 1 + val.Length > memory.Length)
                throw new ArgumentOutOfRangeException("val");
            memory[addr] = (byte)val.Length;
            for (int i = 0; i < val.Length; i++)
                memory[addr + 1 + i] = (byte)val[i];
        }

        public int LoadProgram(string sProgramName, int datasize) { return 0; }
        public void SetTaskCycle(uint cycle, int task) { }
        public void SetCycleStart(ushort addr, int task) { }
        public int GetCycles() { return 0; }
        public uint GetStatus1() { return 0; }
        public ulong GetSystemClock() { return 0; }
        public ushort GetProgramCRC() { return 0; }
        public int Run(byte mode) { return 0; }
        public int Stop() { return 0; }
        public int Pause(bool bPause) { return 0; }
        public bool IsOnLine() { return true; }
        public void Configure() { }
        public bool SaveState(XmlWriter writer) { return false; }
        public bool RestoreState(XPathNavigator node) { return false; }
        public bool GetCapability(string cap) { return false; }
    }
}
