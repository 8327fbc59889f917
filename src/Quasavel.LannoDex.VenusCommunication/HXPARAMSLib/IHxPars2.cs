/*
 * Declares a COM interface that extends IHxPars and declares its own Item lookup over one to ten
 * keys.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HXPARAMSLib
{
	[DefaultMember("Item")]
	[TypeIdentifier]
	[ComImport]
	[Guid("235427F7-A6EA-4B1F-89F2-9CFC27C09091")]
	public interface IHxPars2 : IHxPars
	{
		/// <summary>
		/// Item is declared again with dispatch id 0 and VARIANT keys, so it stays the default
		/// member when called through this interface. Only the first key is required.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object Item([In][MarshalAs(UnmanagedType.Struct)] object iKey0, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey1, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey2, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey3, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey4, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey5, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey6, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey7, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey8, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey9);
	}
}
