/*
 * Declares a COM interface, matched by its GUID, that extends IHxCommandRun7 with a
 * FirmwareCommand call taking bound step parameters and optional result parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HXGRUCOMMANDLib
{
	[TypeIdentifier]
	[ComImport]
	[Guid("9AE81CE9-9287-44ED-92EE-9E77B7BE7B01")]
	public interface IHxGruCommandRun7 : IHxCommandRun7
	{
		[DispId(58)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void FirmwareCommand([In][MarshalAs(UnmanagedType.IDispatch)] object boundStepPars, [Optional][In][MarshalAs(UnmanagedType.IDispatch)] object resultPars);
	}
}
