/*
 * Declares a COM parameter collection extending IHxPars2 with an Add call next to the Item lookup.
 * Both take a key path of one to ten keys, and only the first key must be given.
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
	[Guid("A16E45F5-C13F-4A39-AB9F-4510AFE9EBDC")]
	public interface IHxPars3 : IHxPars2
	{
		/// <summary>
		/// The new modifier hides the inherited Item, so this interface declares its own member for
		/// it. Dispatch id 0 keeps it the default member for late-bound callers.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		new object Item([In][MarshalAs(UnmanagedType.Struct)] object iKey0, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey1, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey2, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey3, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey4, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey5, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey6, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey7, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey8, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey9);

		/// <summary>
		/// Here the value comes before the keys, unlike Item, and only iKey0 among the keys is
		/// required. Dispatch id 2 identifies Add for late-bound callers.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In][MarshalAs(UnmanagedType.Struct)] object iValue, [In][MarshalAs(UnmanagedType.Struct)] object iKey0, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey1, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey2, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey3, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey4, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey5, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey6, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey7, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey8, [Optional][In][MarshalAs(UnmanagedType.Struct)] object iKey9);
	}
}
