using System.Runtime.InteropServices;

/// <summary>
/// A fingerprint template as the program holds it: a buffer made by Module.InitializeTemplate and
/// its size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
unsafe struct TTemplate
{
	public sbyte* tpt;
	public int size;
}

/// <summary>
/// Opaque native handles: only pointers to them are passed around.
/// </summary>
struct HWND__ { }
struct HDC__ { }
struct HBITMAP__ { }
struct HINSTANCE__ { }

/// <summary>
/// Called by the native library when a sensor is plugged or unplugged.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
unsafe delegate void StatusCallBack(sbyte* idSensor, int eventType);

/// <summary>
/// Called by the native library when a finger is put on a sensor or taken off it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
unsafe delegate void FingerCallBack(sbyte* idSensor, int eventType);

/// <summary>
/// Called by the native library with each image that a sensor acquires: 8-bit grey, row by row.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
unsafe delegate void ImageCallBack(sbyte* idSensor, uint width, uint height, byte* rawImage, int res);
