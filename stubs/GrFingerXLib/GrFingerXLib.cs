// Stand-in for the fingerprint ActiveX control's interop assembly, which can't be had here. It
// holds only the interfaces that the two wrappers (AxGrFingerXLib, AxInterop.GrFingerXLib) use,
// each with the members that they call, their signatures taken from those calls. The control
// itself is never created off Windows.
namespace GrFingerXLib
{
	/// <summary>
	/// The control's methods that the wrappers call on their ocx field.
	/// </summary>
	public interface IGrFingerXCtrl
	{
		int Initialize();
		int Finalize();
		int CreateContext(ref int contextId);
		int DestroyContext(int contextId);
		int Verify(ref byte[] queryTemplate, ref byte[] referenceTemplate, ref int verifyScore, int context);
		int IdentifyPrepare(ref byte[] templateQuery, int context);
		int Identify(ref byte[] templateReference, ref int identifyScore, int context);
		int SetIdentifyParameters(int identifyThreshold, int identifyRotationTolerance, int context);
		int SetVerifyParameters(int verifyThreshold, int verifyRotationTolerance, int context);
		int GetIdentifyParameters(ref int identifyThreshold, ref int identifyRotationTolerance, int context);
		int GetVerifyParameters(ref int verifyThreshold, ref int verifyRotationTolerance, int context);
		int CapInitialize();
		int CapFinalize();
		int CapStartCapture(string idSensor);
		int CapStopCapture(string idSensor);
		int CapSaveRawImageToFile(ref object rawImage, int width, int height, string fileName, int imageFormat);
		int CapLoadImageFromFile(string fileName, int res);
		int CapRawImageToHandle(ref object rawImage, int width, int height, int hdc, ref stdole.IPictureDisp handler);
		int Extract(ref object rawImage, int width, int height, int res, ref byte[] tpt, ref int tptSize, int context);
		int BiometricDisplay(ref byte[] tptQuery, ref object rawImage, int width, int height, int res, int hdc, ref stdole.IPictureDisp handler, int matchContext);
		int SetBiometricDisplayColors(int minutiaeColor, int minutiaeMatchedColor, int segmentColor, int segmentMatchedColor, int inclinationColor, int inclinationMatchedColor);
		int GetGrFingerVersion(ref byte majorRelease, ref byte minorRelease);
	}

	/// <summary>
	/// The control's events, as the wrappers' multicasters receive them.
	/// </summary>
	public interface _IGrFingerXCtrlEvents
	{
		void SensorPlug(string idSensor);
		void SensorUnplug(string idSensor);
		void FingerUp(string idSensor);
		void FingerDown(string idSensor);
		void ImageAcquired(string idSensor, int width, int height, ref object rawImage, int res);
	}
}
