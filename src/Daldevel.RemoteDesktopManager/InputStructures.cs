/*
 * Declares input records shaped like the Win32 input structures, plus an interface that dispatches
 * an array of them. MOUSEKEYBDHARDWAREINPUT overlays mouse, keyboard and hardware data at the same
 * address, so a separate tag such as INPUT.Type has to tell which view of Data is meaningful.
 */
using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager
{
    public struct HARDWAREINPUT
    {
        public uint Msg;
        public ushort ParamL;
        public ushort ParamH;
    }

    public interface IInputMessageDispatcher
    {
        uint DispatchInput(INPUT[] inputs);
    }

    public struct INPUT
    {
        public uint Type;
        public MOUSEKEYBDHARDWAREINPUT Data;
    }

    public struct KEYBDINPUT
    {
        public ushort KeyCode;
        public ushort Scan;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }

    public struct MOUSEINPUT
    {
        public int X;
        public int Y;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>
    /// All three fields start at offset zero, so the struct is as large as its largest member, and
    /// writing one field overwrites the others.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct MOUSEKEYBDHARDWAREINPUT
    {
        [FieldOffset(0)]
        public MOUSEINPUT Mouse;

        [FieldOffset(0)]
        public KEYBDINPUT Keyboard;

        [FieldOffset(0)]
        public HARDWAREINPUT Hardware;
    }
}
