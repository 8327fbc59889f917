/*
 * Declares a COM parameter collection that can be enumerated and whose default member Item looks
 * up a value by one to ten keys.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HXPARAMSLib
{
	[DefaultMember("Item")]
	[TypeIdentifier]
	[ComImport]
	[Guid("62458BA1-1DEB-11D1-8C7D-004095E12BC7")]
	public interface IHxPars : IEnumerable
	{
		/// <summary>
		/// Dispatch id 0 makes Item the default dispatch member. Keys and the result cross as
		/// VARIANTs, and only iKey0 is required.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object Item([In][MarshalAs(UnmanagedType.Struct)] object iKey0, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey1, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey2, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey3, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey4, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey5, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey6, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey7, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey8, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey9);
	}
}
