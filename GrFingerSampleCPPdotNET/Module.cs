using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
unsafe class Module
{
	#region private STATIC METHODS

	/// <summary>
	/// applies the allocation and initialization of the memory for the TTemplate structure
	/// </summary>
	/// <param name="T">pointer to the TTemplate structure to initialize</param>
	/// <returns>TTemplate pointer</returns>
	[SpecialName()]
	public static TTemplate* dg(TTemplate* T)
	{
		// The buffer pointer is stored in the first field of the structure and the size right
		// after it, as TTemplate declares them.
		void* b = @new(10000);
		*((void**)T) = b;  
		*((int*)(((byte*)T)+sizeof(void*)/sizeof(byte))) = 0;  
		return (TTemplate*)(T);
	}

	/// <summary>
	/// applies the release of the buffer held by the TTemplate structure
	/// </summary>
	/// <param name="T">pointer to the TTemplate structure</param>
	public static void dh(TTemplate* T)
	{
		// Reads the buffer pointer back from offset 0 where dg stored it, so it must only run on a
		// structure set up by dg, and at most once per such setup.
		delete(*((void**)T)); 
	}

	/// <summary>
	/// 	applies the release of the memory for the TTemplate structure
	/// </summary>
	/// <param name="T">pointer to the TTemplate structure</param>
	/// <param name="flags">when bit 0 is set, the structure itself is released too</param>
	public static void* di(TTemplate* T, uint flags)
	{
		// The owned buffer is released before the structure, because once the structure is deleted
		// its first field can no longer be read.
		dh(T);
		// With bit 0 clear only the buffer is released, which suits a structure whose own memory
		// is not owned here; the returned pointer is then still usable but its buffer field is
		// stale.
		if ((flags & 1) != 0)
		{
			delete((void*)T); 
		}
		// The same pointer is returned whether or not it was deleted, so a caller that passed bit
		// 0 must not use the result.
		return (void*)T;
	}

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern void* memcpy(void* destination, void* source, uint count);

	[DllImport("msvcrt.dll", EntryPoint = "malloc")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern void* @new(uint size);

	[DllImport("msvcrt.dll", EntryPoint = "free")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern void delete(void* pointer);

	#endregion
	#region private STATIC DATURES

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern void __CxxUnregisterExceptionObject(void* exceptionObject, int state);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int __CxxDetectRethrow(void* exceptionPointers);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* handlerAddress);

	/// <summary>
	/// The callback delegate passed to native code must be kept referenced by the caller for as
	/// long as capture is initialized, or the garbage collector may collect it while native code
	/// still calls it.
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapInitialize(StatusCallBack statusCallBack);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrInitialize();
	#endregion
	#region private STATIC EXTERNEL

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapFinalize();

	/// <summary>
	/// Release GrFinger SDK
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrFinalize();

	#endregion

	#region METHODS

	#region GrFingerSampleCPPdotNET public STATIC EXTERNEL

	/// <summary>
	/// Release device context
	/// </summary>
	/// <param name="hWnd">要取消链接联系的窗口句柄</param>
	/// <param name="hDC">指向要释放的DC的句柄</param>
	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int ReleaseDC(HWND__* hWnd, HDC__* hDC);

	/// <summary>
	/// Get display device context
	/// </summary>
	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern HDC__* GetDC(HWND__* hWnd);

	#endregion
	#region GrFingerSampleCPPdotNET public METHODS

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapRawImageToHandle(byte* rawImage, uint width, uint height,HDC__* hDC, HBITMAP__** hBmp);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrBiometricDisplay(sbyte* filename, byte* biometricImage, int width, int height, int xFactor, HDC__* hDC, HBITMAP__** hBmp, int colors);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrExtract(byte* imageBuffer, int imageWidth, int imageHeight, int vCenter, sbyte* fingerData, int* fingerDataLen, int colors);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrIdentify(sbyte* fingerData,int* fingerID,int SecurityLevel);
	#endregion
	#region public GrFingerSampleCPPdotNET METHODS

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrIdentifyPrepare(sbyte* fingerData, int fingers);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrVerify(sbyte* storedFinger, sbyte* candidateFinger, int* result, int securityLevel);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetGrFingerVersion(byte* version, byte* SDKversion);

	/// <summary>
	/// Stop fingerprint capturing  
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapStopCapture(sbyte* message);

	/// <summary>
	/// Start fingerprint capturing  
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapStartCapture(sbyte* message, FingerCallBack fingerCallBack, ImageCallBack imageCallBack);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapSaveRawImageToFile(byte* rawImage, uint width, uint height, sbyte* fileName, int format);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapLoadImageFromFile(sbyte* fileName, int xFactor);
	#endregion
	#region GrFingerSampleCPPdotNET public METHODS

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetBiometricDisplayColors(int color0, int color1, int color2, int color3, int color4, int color5);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetVerifyParameters(int parameter1, int parameter2, int parameter3);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetIdentifyParameters(int parameter1, int parameter2, int parameter3);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetVerifyParameters(int* parameter1, int* parameter2, int parameter3);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetIdentifyParameters(int* parameter1, int* parameter2, int parameter3);

	#endregion

	#endregion

	#region EXPORTED
	// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features
	// such as dialogs and the clipboard; the attribute gives it before the first window.
	[System.STAThread]
	static int Main(string[] args)
	{
		// The Windows entry parameters are not used by wWinMain, so null handles are passed; 1
		// stands for the show-window value.
		return wWinMain(null, null, null, 1);
	}		
	#endregion

	#region EXPORTED
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern uint _wWinMainCRTStartup();

	/// <param name="hInstance"></param>
	/// <param name="hPrevInstance"></param>
	/// <param name="lpCmdLine"></param>
	/// <param name="nCmdShow"></param>
	/// <returns></returns>
	public static int wWinMain(HINSTANCE__* hInstance,HINSTANCE__* hPrevInstance,ushort* lpCmdLine,int nCmdShow)
	{
		// Blocks until the main form closes; all capture and matching work happens inside this
		// message loop.
		global::System.Windows.Forms.Application.Run(new GrFingerSampleCPPdotNET.formMain());
		// The exit code is always 0, whatever the form did.
		int retVal = 0;
		return retVal;
	}
	#endregion
}
