/*
 * Declares the managed COM interop definitions of the Windows shell band interfaces and the
 * structures they pass. The runtime finds each native interface by its Guid attribute and calls
 * its methods by their position in the declaration, so members must stay in native vtable order.
 * GetBandInfo fills a DESKBANDINFO in place. The caller sets dwMask from DBIM bits to say which
 * fields it wants. MSG and POINT carry a window message through the IInputObject methods.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// Bit flags combined into DESKBANDINFO.dwMask, one bit per field to fill; for example MINSIZE
	/// | TITLE gives 0x0011, which asks for the minimum size and the title only.
	/// </summary>
	[Flags]
	public enum DBIM : uint
	{
		MINSIZE = 0x0001,
		MAXSIZE = 0x0002,
		INTEGRAL = 0x0004,
		ACTUAL = 0x0008,
		TITLE = 0x0010,
		MODEFLAGS = 0x0020,
		BKCOLOR = 0x0040
	}

	/// <summary>
	/// Sequential layout keeps the fields in declaration order when the struct is passed by
	/// reference to native code, and the Unicode charset marshals the title as an inline
	/// wide-character buffer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct DESKBANDINFO
	{
		public uint dwMask;
		public Point ptMinSize;
		public Point ptMaxSize;
		public Point ptIntegral;
		public Point ptActual;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
		public string wszTitle;
		public DBIM dwModeFlags;
		public int crBkgnd;
	}

	/// <summary>
	/// A ComImport interface builds its vtable only from its own declared members, so the
	/// IOleWindow and IDockingWindow methods are restated first, in native order, before
	/// GetBandInfo.
	/// </summary>
	[ComImport, Guid("EB0FE172-1A3A-11D0-89B3-00A0C90A90AC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDeskBand
	{
		void GetWindow(out IntPtr phwnd);

		void ContextSensitiveHelp([In] bool fEnterMode);

		void ShowDW([In] bool fShow);

		void CloseDW([In] uint dwReserved);

		void ResizeBorderDW(
			IntPtr prcBorder,
			[In, MarshalAs(UnmanagedType.IUnknown)]
			object punkToolbarSite,
			bool fReserved);

		void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO pdbi);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	Guid("012dd920-7b26-11d0-8ca9-00a0c92dbfe8")
	]
	public interface IDockingWindow
	{
		void GetWindow(out IntPtr phwnd);
        
		void ContextSensitiveHelp([In] bool fEnterMode);
        
		void ShowDW([In] bool fShow);
        
		void CloseDW([In] uint dwReserved);
        
		void ResizeBorderDW(
			IntPtr prcBorder,
			[In, MarshalAs(UnmanagedType.IUnknown)]
			object punkToolbarSite,
			bool fReserved);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("68284faa-6a48-11d0-8c78-00c04fd918b4")]
	public interface IInputObject
	{
		void UIActivateIO(int fActivate, ref MSG msg);

		/// <summary>
		/// PreserveSig hands back the raw HRESULT as an int instead of throwing on failure codes,
		/// so a result such as S_FALSE (1) reaches the caller as an ordinary value.
		/// </summary>
		[PreserveSig]
		int HasFocusIO();

		[PreserveSig]
		int TranslateAcceleratorIO(ref MSG msg);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("f1db8392-7331-11d0-8c99-00a0c92dbfe8")]
	public interface IInputObjectSite
	{
		[PreserveSig]
		int OnFocusChangeIS([MarshalAs(UnmanagedType.IUnknown)] object punkObj, int fSetFocus);
	}

	[ComImport, Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IObjectWithSite
	{
		void SetSite([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSite);

		void GetSite(ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvSite);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000114-0000-0000-C000-000000000046")]
	public interface IOleWindow
	{
		void GetWindow(out IntPtr phwnd);

		void ContextSensitiveHelp([In] bool fEnterMode);
	}

	[ComImport, Guid("0000010c-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPersist
	{
		void GetClassID(out Guid pClassID);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000109-0000-0000-C000-000000000046")]
	public interface IPersistStream
	{
		void GetClassID(out Guid pClassID);

		void IsDirty();

		void Load([In, MarshalAs(UnmanagedType.Interface)] object pStm);

		void Save([In, MarshalAs(UnmanagedType.Interface)] object pStm, [In] bool fClearDirty);

		void GetSizeMax(out ulong pcbSize);
	}

	public struct MSG
	{
		public IntPtr hwnd;
		public uint message;
		public uint wParam;
		public int lParam;
		public uint time;
		public POINT pt;
	}

	public struct POINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// QueryService asks the site for the service identified by guid and returns its riid interface
	/// through Obj.
	/// </summary>
	[ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface _IServiceProvider
	{	
		void QueryService(ref Guid guid, ref Guid riid, [MarshalAs(UnmanagedType.Interface)]out object Obj);
	}
}
