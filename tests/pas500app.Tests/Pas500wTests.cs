/*
 * xUnit checks of the Pas500w calls. Each test opens a slot with the Open helper, which asserts
 * that Create succeeded, and closes it at the end so the next test can Create again. Failures are
 * checked through GetLastError on the slot passed in, which gives the expected error constant for
 * each bad slot, port or argument.
 */
using System;
using Xunit;

namespace pas500
{
    public class Pas500wTests
    {
        static Int16 Open()
        {
            Int16 slot = Pas500w.SLOT_AUTO;
            Assert.True(Pas500w.Create(ref slot));
            return slot;
        }

        [Fact]
        public void GetVersionGivesBothVersions()
        {
            UInt32 dllVersion = 0, driverVersion = 0;
            Assert.True(Pas500w.GetVersion(ref dllVersion, ref driverVersion));
            Assert.NotEqual(0u, dllVersion);
            Assert.NotEqual(0u, driverVersion);
        }

        [Fact]
        public void CreateAndCloseASlot()
        {
            Int16 slot = Open();
            // Both bounds are inclusive, so MAX_SLOTS itself lies outside the valid range.
            Assert.InRange(slot, (Int16)0, (Int16)(Pas500w.MAX_SLOTS - 1));
            Assert.Equal(Pas500w.SUCCESS, Pas500w.GetLastError(slot));

            // A second Create on an open slot fails and records ERR_IN_USE on that slot, while
            // MAX_SLOTS, one past the last slot, gives ERR_INVALID_SLOT.
            Int16 again = slot;
            Assert.False(Pas500w.Create(ref again));
            Assert.Equal(Pas500w.ERR_IN_USE, Pas500w.GetLastError(slot));
            Int16 outside = (Int16)Pas500w.MAX_SLOTS;
            Assert.False(Pas500w.Create(ref outside));
            Assert.Equal(Pas500w.ERR_INVALID_SLOT, Pas500w.GetLastError(outside));

            Assert.True(Pas500w.Close(slot));
            // Once closed, the slot counts as invalid, so a second Close fails.
            Assert.False(Pas500w.Close(slot));
            Assert.Equal(Pas500w.ERR_INVALID_SLOT, Pas500w.GetLastError(slot));
        }

        [Fact]
        public void GetResourceGivesOneIOWindow()
        {
            Int16 slot = Open();
            Pas500w.Resource resource = new Pas500w.Resource();
            Assert.True(Pas500w.GetResource(slot, ref resource));
            Assert.Equal(1u, resource.dwNumIOPorts);
            Assert.Equal(8u, resource.dwIOPortLength[0]);
            // Each array has its MAX_ length whatever dwNumIOPorts says.
            Assert.Equal(Pas500w.MAX_MEM, resource.dwMemBase.Length);
            Assert.Equal(Pas500w.MAX_IO, resource.dwIOPortBase.Length);
            Assert.Equal(Pas500w.MAX_IRQ, resource.dwIRQRegisters.Length);
            Assert.Equal(Pas500w.MAX_DMA, resource.dwDMALst.Length);
            Assert.True(Pas500w.Close(slot));
        }

        [Fact]
        public void GetSwitchValueIsTheSlot()
        {
            Int16 slot = Open();
            // Seeded with 99 so the assert shows that the call overwrote it.
            UInt32 switchValue = 99;
            Assert.True(Pas500w.GetSwitchValue(slot, ref switchValue));
            Assert.Equal((UInt32)slot, switchValue);
            Assert.True(Pas500w.Close(slot));
        }

        [Fact]
        public void SetDirectionsReadsBack()
        {
            Int16 slot = Open();
            UInt32 directions = 0;
            Assert.True(Pas500w.SetDirections(slot, Pas500w.DIR_A_INPUT | Pas500w.DIR_D_INPUT));
            // The rejected mask leaves the earlier setting in place, so the read-back is 0x09 from
            // the A and D flags.
            Assert.False(Pas500w.SetDirections(slot, 0x40));
            Assert.Equal(Pas500w.ERR_INVALID_ARGUMENT, Pas500w.GetLastError(slot));
            Assert.True(Pas500w.GetDirections(slot, ref directions));
            Assert.Equal(0x09u, directions);
            Assert.True(Pas500w.Close(slot));
        }

        [Fact]
        public void OutPortReadsBackOnItsPort()
        {
            Int16 slot = Open();
            byte value = 0;
            Assert.True(Pas500w.OutPort(slot, Pas500w.PORT_C, 0xA5));
            Assert.True(Pas500w.InPort(slot, Pas500w.PORT_C, ref value));
            Assert.Equal(0xA5, value);
            // Writing to C left A at 0, so each port holds its own value.
            Assert.True(Pas500w.InPort(slot, Pas500w.PORT_A, ref value));
            Assert.Equal(0, value);
            // MAX_PORTS is one past the last port and is refused with ERR_INVALID_PORT.
            Assert.False(Pas500w.OutPort(slot, Pas500w.MAX_PORTS, 0));
            Assert.Equal(Pas500w.ERR_INVALID_PORT, Pas500w.GetLastError(slot));
            Assert.True(Pas500w.Close(slot));
        }
    }
}
