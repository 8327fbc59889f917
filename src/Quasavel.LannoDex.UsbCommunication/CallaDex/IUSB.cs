/*
 * Declares a COM interface with three dispatch methods: initialize with a product id and serial
 * number, send a string request with a timeout, and end communication.
 */
using System;
using System.Runtime.InteropServices;

namespace CallaDex
{
    [ComImport, Guid("EABCE5F9-6AC9-4423-8A42-AC6257C516DA")]
    public interface IUSB
    {
        [DispId(1)]
        void InitObject([In] int prodId, [In, MarshalAs(UnmanagedType.BStr)] string serialNr);
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Request([In, MarshalAs(UnmanagedType.BStr)] string sendMsg, [In] int msgTimeout);
        [DispId(3)]
        void KillComm();
    }
}
