using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
unsafe class Module
{
	#region Template memory

	/// <summary>
	/// applies the allocation and initialization of the memory for the TTemplate structure
	/// </summary>
	/// <param name="template">pointer to the TTemplate structure to initialize</param>
	/// <returns>TTemplate pointer</returns>
	public static TTemplate* InitializeTemplate(TTemplate* template)
	{
		// The buffer starts empty.
		template->tpt = (sbyte*)@new(10000);
		template->size = 0;
		return template;
	}

	/// <summary>
	/// applies the release of the buffer held by the TTemplate structure
	/// </summary>
	/// <param name="template">pointer to the TTemplate structure</param>
	public static void ReleaseTemplateBuffer(TTemplate* template)
	{
		// Releases the buffer that InitializeTemplate made, so it must only run on a structure
		// set up by InitializeTemplate, and at most once per such setup.
		delete(template->tpt);
	}

	/// <summary>
	/// 	applies the release of the memory for the TTemplate structure
	/// </summary>
	/// <param name="template">pointer to the TTemplate structure</param>
	/// <param name="flags">when bit 0 is set, the structure itself is released too</param>
	public static void* ReleaseTemplate(TTemplate* template, uint flags)
	{
		// The owned buffer is released before the structure, because once the structure is deleted
		// its first field can no longer be read.
		ReleaseTemplateBuffer(template);
		// With bit 0 clear only the buffer is released, which suits a structure whose own memory
		// is not owned here; the returned pointer is then still usable but its buffer field is
		// stale.
		if ((flags & 1) != 0)
		{
			delete(template); 
		}
		// The same pointer is returned whether or not it was deleted, so a caller that passed bit
		// 0 must not use the result.
		return template;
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
	#region C++ runtime and initialization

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
	#region Finalization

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

	#region GrFinger and user32

	#region Device context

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
	#region Images, extraction and identification

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapRawImageToHandle(byte* rawImage, uint width, uint height,HDC__* hDC, HBITMAP__** hBmp);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrBiometricDisplay(sbyte* tptQuery, byte* rawImage, int width, int height, int res, HDC__* hDC, HBITMAP__** hBmp, int matchContext);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrExtract(byte* rawImage, int width, int height, int res, sbyte* tpt, int* tptSize, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrIdentify(sbyte* templateReference,int* identifyScore,int context);
	#endregion
	#region Matching, version and capture

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrIdentifyPrepare(sbyte* templateQuery, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrVerify(sbyte* queryTemplate, sbyte* referenceTemplate, int* verifyScore, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetGrFingerVersion(byte* majorRelease, byte* minorRelease);

	/// <summary>
	/// Stop fingerprint capturing  
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapStopCapture(sbyte* idSensor);

	/// <summary>
	/// Start fingerprint capturing  
	/// </summary>
	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapStartCapture(sbyte* idSensor, FingerCallBack fingerCallBack, ImageCallBack imageCallBack);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapSaveRawImageToFile(byte* rawImage, uint width, uint height, sbyte* fileName, int format);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrCapLoadImageFromFile(sbyte* fileName, int res);
	#endregion
	#region Settings

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetBiometricDisplayColors(int minutiaeColor, int minutiaeMatchedColor, int segmentColor, int segmentMatchedColor, int inclinationColor, int inclinationMatchedColor);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetVerifyParameters(int verifyThreshold, int verifyRotationTolerance, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrSetIdentifyParameters(int identifyThreshold, int identifyRotationTolerance, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetVerifyParameters(int* verifyThreshold, int* verifyRotationTolerance, int context);

	[DllImport("GrFinger.dll")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern int GrGetIdentifyParameters(int* identifyThreshold, int* identifyRotationTolerance, int context);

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
		Application.Run(new GrFingerSampleCPPdotNET.formMain());
		// The exit code is always 0, whatever the form did.
		return 0;
	}
	#endregion
}
