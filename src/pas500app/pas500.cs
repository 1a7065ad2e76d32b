/*
 * Wraps the native pas500.dll entry points for an I/O device in static C# methods, alongside the
 * error codes, port numbers, direction bits and resource layout that the DLL exchanges. Each
 * wrapper except GetLastError forwards its arguments to the matching import and returns its
 * result. If the call throws, for example because the DLL cannot be loaded, the wrapper shows a
 * message box, records ERR_WRAPDLL in a shared static field and returns false. GetLastError checks
 * that field before asking the DLL, so after a false return the caller should call GetLastError to
 * tell a wrapper failure from a code reported by Pas500GetLastError. The slot number written back
 * by Create is what every later call takes as wLogSlot.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace pas500
{
    /// <summary>
    /// Every member is static, and the only mutable state is mErrWradll, which is shared by all
    /// slots, so a wrapper failure on one slot is reported by GetLastError whatever slot number is
    /// passed to it.
    /// </summary>
    class Pas500w
    {
        //*** Error And Exception Codes *** 
        public const UInt32 SUCCESS              = 0;
        /// <summary>
        /// GetLastError passes through any value from Pas500GetLastError, while ERR_WRAPDLL is
        /// produced only by this class.
        /// </summary>
        public const UInt32 ERR_SYSTEM           = 1;
        public const UInt32 ERR_NO_DEVICE        = 2;
        public const UInt32 ERR_IN_USE           = 3;
        public const UInt32 ERR_INVALID_SLOT     = 4;
        public const UInt32 ERR_RESOURCE         = 5;
        public const UInt32 ERR_INVALID_PORT     = 6;
        public const UInt32 ERR_INVALID_ARGUMENT = 7;
        public const UInt32 ERR_NO_CREATE        = 8;       
        /// <summary>
        /// All 32 bits are set (UInt32.MaxValue), which keeps the value outside the range 0 to 8
        /// used by the codes above.
        /// </summary>
        public const UInt32 ERR_WRAPDLL          = 0xFFFFFFFF;

        //*** Device Ports *** 
        public const UInt32 PORT_A = 0;
        /// <summary>
        /// These are the dwLogPort values for InPort and OutPort, and MAX_PORTS (6) matches the
        /// count PORT_A through PORT_F.
        /// </summary>
        public const UInt32 PORT_B = 1;
        public const UInt32 PORT_C = 2;
        public const UInt32 PORT_D = 3;
        public const UInt32 PORT_E = 4;
        public const UInt32 PORT_F = 5;

        //*** Limits ***
        public const UInt32 MAX_SLOTS = 16;
        public const UInt32 MAX_PORTS = 6;
        /// <summary>
        /// Typed Int16 like the slot parameter of every import, so it can be assigned directly to
        /// the ref argument of Create.
        /// </summary>
        public const Int16 SLOT_AUTO = -1;
        
        //*** Data Directions ***
        public const UInt32 DIR_A_OUTPUT = 0x00;
        /// <summary>
        /// The INPUT values give port n the bit 1 &lt;&lt; n (A = 0x01 up to F = 0x20), and every
        /// OUTPUT value is 0, so a mask is built by ORing INPUT values: DIR_A_INPUT | DIR_C_INPUT =
        /// 0x05 leaves bits for B, D, E and F clear.
        /// </summary>
        public const UInt32 DIR_A_INPUT  = 0x01;
        public const UInt32 DIR_B_OUTPUT = 0x00;
        public const UInt32 DIR_B_INPUT  = 0x02;
        public const UInt32 DIR_C_OUTPUT = 0x00;
        public const UInt32 DIR_C_INPUT  = 0x04;
        public const UInt32 DIR_D_OUTPUT = 0x00;
        public const UInt32 DIR_D_INPUT  = 0x08;
        public const UInt32 DIR_E_OUTPUT = 0x00;
        public const UInt32 DIR_E_INPUT  = 0x10;
        public const UInt32 DIR_F_OUTPUT = 0x00;
        public const UInt32 DIR_F_INPUT  = 0x20;

        
        //*********************** Internal Structures ************************
        
        //***  Resource  Structure  *** 
        
        public struct Resource
        {
            /// <summary>
            /// The marshaller lays the fields out in order with each array inline at its SizeConst
            /// length, 102 UInt32 values or 408 bytes in all: four counts, 27 memory entries, 40
            /// I/O entries, 14 IRQ entries, 14 DMA entries and 3 reserved.
            /// </summary>
            public UInt32 dwNumMemWindows;
            /// <summary>
            /// MAX_MEM and the other limits are declared further down, which C# allows for
            /// constants used in attributes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_MEM)]
            public UInt32[] dwMemBase;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_MEM)]
            public UInt32[] dwMemLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_MEM)]
            public UInt32[] dwMemAttrib;
            public UInt32 dwNumIOPorts;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_IO)]
            public UInt32[] dwIOPortBase;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_IO)]
            public UInt32[] dwIOPortLength;
            public UInt32 dwNumIRQs;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_IRQ)]
            public UInt32[] dwIRQRegisters;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_IRQ)]
            public UInt32[] dwIRQAttrib;
            public UInt32 dwNumDMAs;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_DMA)]
            public UInt32[] dwDMALst;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=MAX_DMA)]
            public UInt32[] dwDMAAttrib;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public UInt32[] dwReserved1;
        }

        //*********************** Wrapper Limit Constants ************************
        public const Int32 MAX_MEM = 9;
        // Maximum number of I/O Port resources in the Resource structure.
        public const Int32 MAX_IO = 20;
        // Maximum number of IRQ(s) in the Resource structure.
        public const Int32 MAX_IRQ = 7;
        // Maximum number of DMA(s) in the Resource structure.
        public const Int32 MAX_DMA = 7;

        /// <summary>
        /// With default DllImport settings the DLL is loaded on the first call and each entry point
        /// is found by name; a missing DLL or entry point throws at the call, which the wrappers
        /// below catch, and bool is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("pas500.dll")] public extern static bool Pas500GetVersion(ref UInt32 pdwDllVersion, ref UInt32 pdwDriverVersion);
        [DllImport("pas500.dll")] public extern static bool Pas500Create(ref Int16 pwLogSlot);
        [DllImport("pas500.dll")] public extern static bool Pas500Close(Int16 wLogSlot);
        [DllImport("pas500.dll")] public extern static bool Pas500GetResource(Int16 wLogSlot, ref Resource pres);
        [DllImport("pas500.dll")] public extern static bool Pas500GetSwitchValue(Int16 wLogSlot, ref UInt32 pdwSwitchValue);
        [DllImport("pas500.dll")] public extern static bool Pas500InPort(Int16 wLogSlot, UInt32 dwLogPort, ref byte pbInValue);
        [DllImport("pas500.dll")] public extern static bool Pas500OutPort(Int16 wLogSlot, UInt32 dwLogPort, byte bOutValue);
        /// <summary>
        /// Unlike the other imports this one returns a code rather than a success flag.
        /// </summary>
        [DllImport("pas500.dll")] public extern static UInt32 Pas500GetLastError(Int16 wLogSlot);
        [DllImport("pas500.dll")] public extern static bool Pas500GetDirections(Int16 wLogSlot, ref UInt32 pdwDirections);
        [DllImport("pas500.dll")] public extern static bool Pas500SetDirections(Int16 wLogSlot, UInt32 dwDirections);

        /// <summary>
        /// Set to ERR_WRAPDLL by every catch block and cleared only by GetLastError.
        /// </summary>
        static UInt32 mErrWradll = SUCCESS;    // wrapper error

        /// <summary>
        /// Both version values are written by the DLL through the ref arguments.
        /// </summary>
        public static bool GetVersion(ref UInt32 pdwDllVersion, ref UInt32 pdwDriverVersion)
        {
            try
            {
                return Pas500GetVersion(ref pdwDllVersion, ref pdwDriverVersion);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                // The message box is modal, so the calling thread waits until the user dismisses
                // it.
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        /// <summary>
        /// The slot value written back through pwLogSlot by Pas500Create is the one to pass to
        /// later calls and finally to Close.
        /// </summary>
        public static bool Create(ref Int16 pwLogSlot)
        {
            try
            {
                return Pas500Create(ref pwLogSlot);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        public static bool Close(Int16 wLogSlot)
        {
            try
            {
                return Pas500Close(wLogSlot);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        /// <summary>
        /// The struct goes by ref, so the DLL's filled-in layout is copied back into pResInfo on
        /// return.
        /// </summary>
        public static bool GetResource(Int16 wLogSlot, ref Resource pResInfo)
        {
            try
            {
                return Pas500GetResource(wLogSlot, ref pResInfo);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        /// <summary>
        /// The byte read from the port is returned through pbInValue; dwLogPort is one of the PORT_
        /// constants.
        /// </summary>
        public static bool InPort(Int16 wLogSlot, UInt32 dwLogPort, ref byte pbInValue)
        {
            try
            {
                return Pas500InPort(wLogSlot, dwLogPort, ref pbInValue);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        public static bool OutPort(Int16 wLogSlot, UInt32 dwLogPort, byte bOutValue)
        {
            try
            {
                return Pas500OutPort(wLogSlot, dwLogPort, bOutValue);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        public static UInt32 GetLastError(Int16 wLogSlot)
        {
            try
            {
                // A pending wrapper error takes priority and is reported once, without calling the
                // DLL: after Create throws and returns false, the first GetLastError returns
                // 0xFFFFFFFF and the next returns Pas500GetLastError's code.
                if (mErrWradll == ERR_WRAPDLL)
                {
                    mErrWradll = SUCCESS;
                    return ERR_WRAPDLL;
                }
                else
                {
                    return Pas500GetLastError(wLogSlot);
                }
            }
            catch (Exception e)     // wrapper DLL exception
            {
                // The flag is set as well as returned here, so the following GetLastError call
                // returns ERR_WRAPDLL once more and then clears it.
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return ERR_WRAPDLL;
            }
        }
        /// <summary>
        /// The switch value is written by the DLL through pdwSwitchValue.
        /// </summary>
        public static bool GetSwitchValue(Int16 wLogSlot, ref UInt32 pdwSwitchValue)
        {
            try
            {
                return Pas500GetSwitchValue(wLogSlot, ref pdwSwitchValue);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        /// <summary>
        /// The current mask is returned through pdwDirections in the bit layout of the DIR_
        /// constants.
        /// </summary>
        public static bool GetDirections(Int16 wLogSlot, ref UInt32 pdwDirections)
        {
            try
            {
                return Pas500GetDirections(wLogSlot, ref pdwDirections);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
        /// <summary>
        /// dwDirections is a mask built from the DIR_ constants as shown above.
        /// </summary>
        public static bool SetDirections(Int16 wLogSlot, UInt32 dwDirections)
        {
            try
            {
                return Pas500SetDirections(wLogSlot, dwDirections);
            }
            catch (Exception e)     // wrapper DLL exception
            {
                MessageBox.Show(e.Message, "PA-S500 Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                mErrWradll = ERR_WRAPDLL;
                return false;
            }
        }
    }
}
