/* Stand-in for the PA-S500 driver DLL (pas500.dll): simulates the boards in
   memory, one per logical slot, with each port's output looped back to its input.
   Built as libpas500.so, which Mono loads for DllImport("pas500.dll"). */
#include <stdint.h>
#include <string.h>

#define SUCCESS              0
#define ERR_NO_DEVICE        2
#define ERR_IN_USE           3
#define ERR_INVALID_SLOT     4
#define ERR_INVALID_PORT     6
#define ERR_INVALID_ARGUMENT 7
#define MAX_SLOTS 16
#define MAX_PORTS 6
#define SLOT_AUTO (-1)
#define DIR_ALL_INPUT 0x3F

typedef struct
{
    uint32_t dwNumMemWindows;
    uint32_t dwMemBase[9];
    uint32_t dwMemLength[9];
    uint32_t dwMemAttrib[9];
    uint32_t dwNumIOPorts;
    uint32_t dwIOPortBase[20];
    uint32_t dwIOPortLength[20];
    uint32_t dwNumIRQs;
    uint32_t dwIRQRegisters[7];
    uint32_t dwIRQAttrib[7];
    uint32_t dwNumDMAs;
    uint32_t dwDMALst[7];
    uint32_t dwDMAAttrib[7];
    uint32_t dwReserved1[3];
} Resource;

static struct
{
    int open;
    uint32_t directions;
    uint8_t ports[MAX_PORTS];
} boards[MAX_SLOTS];

static uint32_t lastError = SUCCESS;

static int result(uint32_t error)
{
    lastError = error;
    return error == SUCCESS;
}

static int isOpen(int16_t slot)
{
    return slot >= 0 && slot < MAX_SLOTS && boards[slot].open;
}

int Pas500GetVersion(uint32_t *pdwDllVersion, uint32_t *pdwDriverVersion)
{
    *pdwDllVersion = 0x0100;
    *pdwDriverVersion = 0x0200;
    return result(SUCCESS);
}

int Pas500Create(int16_t *pwLogSlot)
{
    int16_t slot = *pwLogSlot;
    if (slot == SLOT_AUTO)
    {
        for (slot = 0; slot < MAX_SLOTS && boards[slot].open; slot++)
        {
        }
        if (slot == MAX_SLOTS)
        {
            return result(ERR_NO_DEVICE);
        }
    }
    if (slot < 0 || slot >= MAX_SLOTS)
    {
        return result(ERR_INVALID_SLOT);
    }
    if (boards[slot].open)
    {
        return result(ERR_IN_USE);
    }
    boards[slot].open = 1;
    boards[slot].directions = DIR_ALL_INPUT;
    memset(boards[slot].ports, 0, MAX_PORTS);
    *pwLogSlot = slot;
    return result(SUCCESS);
}

int Pas500Close(int16_t wLogSlot)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    boards[wLogSlot].open = 0;
    return result(SUCCESS);
}

int Pas500GetResource(int16_t wLogSlot, Resource *pres)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    memset(pres, 0, sizeof *pres);
    pres->dwNumIOPorts = 1;
    pres->dwIOPortBase[0] = 0x300 + 8 * wLogSlot;
    pres->dwIOPortLength[0] = 8;
    return result(SUCCESS);
}

int Pas500GetSwitchValue(int16_t wLogSlot, uint32_t *pdwSwitchValue)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    *pdwSwitchValue = wLogSlot;
    return result(SUCCESS);
}

int Pas500InPort(int16_t wLogSlot, uint32_t dwLogPort, uint8_t *pbInValue)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    if (dwLogPort >= MAX_PORTS)
    {
        return result(ERR_INVALID_PORT);
    }
    *pbInValue = boards[wLogSlot].ports[dwLogPort];
    return result(SUCCESS);
}

int Pas500OutPort(int16_t wLogSlot, uint32_t dwLogPort, uint8_t bOutValue)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    if (dwLogPort >= MAX_PORTS)
    {
        return result(ERR_INVALID_PORT);
    }
    boards[wLogSlot].ports[dwLogPort] = bOutValue;
    return result(SUCCESS);
}

uint32_t Pas500GetLastError(int16_t wLogSlot)
{
    return lastError;
}

int Pas500GetDirections(int16_t wLogSlot, uint32_t *pdwDirections)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    *pdwDirections = boards[wLogSlot].directions;
    return result(SUCCESS);
}

int Pas500SetDirections(int16_t wLogSlot, uint32_t dwDirections)
{
    if (!isOpen(wLogSlot))
    {
        return result(ERR_INVALID_SLOT);
    }
    if (dwDirections & ~DIR_ALL_INPUT)
    {
        return result(ERR_INVALID_ARGUMENT);
    }
    boards[wLogSlot].directions = dwDirections;
    return result(SUCCESS);
}
