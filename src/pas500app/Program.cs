/*
 * Opens a board slot through Pas500w and prints the DLL version, driver version, switch value and
 * I/O windows. It then sets port A to output and B through F to input, writes 0x55 to port A, and
 * reads and prints all six ports before closing. Every call returns a bool; on false, Main hands
 * off to Fail, which prints the slot's last error and makes the exit code 1, while a clean run
 * returns 0.
 */
using System;

namespace pas500
{
    class Program
    {
        /// <summary>
        /// Reads the error before any Close, since Close sets the slot's own last error. The opened
        /// flag is true only between a successful Create and the final Close.
        /// </summary>
        static int Fail(string call, Int16 slot, bool opened)
        {
            Console.WriteLine("{0} failed: error {1}", call, Pas500w.GetLastError(slot));
            if (opened)
            {
                Pas500w.Close(slot);
            }
            return 1;
        }

        static int Main()
        {
            UInt32 dllVersion = 0, driverVersion = 0;
            // Create takes the slot by ref and writes the chosen slot number back, and every later
            // call uses that number.
            Int16 slot = Pas500w.SLOT_AUTO;
            if (!Pas500w.GetVersion(ref dllVersion, ref driverVersion))
            {
                return Fail("GetVersion", slot, false);
            }
            Console.WriteLine("DLL version: 0x{0:X}, driver version: 0x{1:X}", dllVersion, driverVersion);
            if (!Pas500w.Create(ref slot))
            {
                return Fail("Create", slot, false);
            }
            Console.WriteLine("Slot: {0}", slot);

            UInt32 switchValue = 0;
            if (!Pas500w.GetSwitchValue(slot, ref switchValue))
            {
                return Fail("GetSwitchValue", slot, true);
            }
            Console.WriteLine("Switch value: {0}", switchValue);

            Pas500w.Resource resource = new Pas500w.Resource();
            if (!Pas500w.GetResource(slot, ref resource))
            {
                return Fail("GetResource", slot, true);
            }
            // Bounded by dwNumIOPorts rather than the array length, so unused array entries are
            // skipped.
            for (UInt32 i = 0; i < resource.dwNumIOPorts; i++)
            {
                Console.WriteLine("I/O window: base 0x{0:X}, length 0x{1:X}", resource.dwIOPortBase[i], resource.dwIOPortLength[i]);
            }

            UInt32 directions = 0;
            if (!Pas500w.SetDirections(slot, Pas500w.DIR_A_OUTPUT | Pas500w.DIR_B_INPUT | Pas500w.DIR_C_INPUT
                | Pas500w.DIR_D_INPUT | Pas500w.DIR_E_INPUT | Pas500w.DIR_F_INPUT))
            {
                return Fail("SetDirections", slot, true);
            }
            if (!Pas500w.GetDirections(slot, ref directions))
            {
                return Fail("GetDirections", slot, true);
            }
            Console.WriteLine("Directions: 0x{0:X2}", directions);

            if (!Pas500w.OutPort(slot, Pas500w.PORT_A, 0x55))
            {
                return Fail("OutPort", slot, true);
            }
            for (UInt32 port = Pas500w.PORT_A; port <= Pas500w.PORT_F; port++)
            {
                byte value = 0;
                if (!Pas500w.InPort(slot, port, ref value))
                {
                    return Fail("InPort", slot, true);
                }
                Console.WriteLine("{0}: 0x{1:X2}", (char)('A' + port), value);
            }

            if (!Pas500w.Close(slot))
            {
                // The opened flag is false here because Close has already failed, so Fail does not
                // try it again.
                return Fail("Close", slot, false);
            }
            return 0;
        }
    }
}
