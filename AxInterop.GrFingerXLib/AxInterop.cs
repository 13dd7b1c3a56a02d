namespace AxInterop.GrFingerXLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.ComponentModel;
	using System.Drawing.Design;

	using System.Windows.Forms;

	/// <summary>
	/// This class wraps an ActiveX control and exposes it as a .NET control, complete with 
	/// methods, properties and events. Events are multicast, which is not the case with
	/// native COM connection point based events.
	/// </summary>
	[AxHost.Clsid("{71944dd6-b5d2-4558-ad02-0435cb2b39df}")]
	[DefaultEvent("SensorPlug")]
	[DesignTimeVisible(true)] 
	public class AxGrFingerXCtrl : AxHost
	{
		/// <summary>
		/// Stays null until AttachInterfaces gets the control's interface. Every public method
		/// checks it first and throws InvalidActiveXStateException rather than calling through a
		/// null reference.
		/// </summary>
		private global::GrFingerXLib.IGrFingerXCtrl  ocx ;
		private AxGrFingerXCtrlEventMulticaster  eventMulticaster = null ;
		private ConnectionPointCookie cookie ;

		/// <summary>
		/// Creates the underlying ActiveX control.
		/// </summary>
		public AxGrFingerXCtrl() : base("71944dd6-b5d2-4558-ad02-0435cb2b39df")
		{
		}
		private _IGrFingerXCtrlEvents_ImageAcquiredEventHandler ImageAcquiredEvent ;

		/// <summary>
		/// Occurs when the ActiveX control raises the specified event.
		/// </summary>
		public event _IGrFingerXCtrlEvents_ImageAcquiredEventHandler ImageAcquired
		{
			// Synchronized on an instance accessor locks the whole control instance. Concurrent
			// add and remove calls therefore cannot lose a handler when the delegate field is
			// combined and reassigned.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {ImageAcquiredEvent += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {ImageAcquiredEvent -= value;}
		}

		private _IGrFingerXCtrlEvents_FingerDownEventHandler FingerDownEvent ;

		/// <summary>
		/// Occurs when the ActiveX control raises the specified event.
		/// </summary>
		public event _IGrFingerXCtrlEvents_FingerDownEventHandler FingerDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {FingerDownEvent += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {FingerDownEvent -= value;}
		}

		private _IGrFingerXCtrlEvents_FingerUpEventHandler FingerUpEvent ;

		/// <summary>
		/// Occurs when the ActiveX control raises the specified event.
		/// </summary>
		public event _IGrFingerXCtrlEvents_FingerUpEventHandler FingerUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {FingerUpEvent += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {FingerUpEvent -= value;}
		}

		private _IGrFingerXCtrlEvents_SensorUnplugEventHandler SensorUnplugEvent ;

		/// <summary>
		/// Occurs when the ActiveX control raises the specified event.
		/// </summary>
		public event _IGrFingerXCtrlEvents_SensorUnplugEventHandler SensorUnplug
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {SensorUnplugEvent += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {SensorUnplugEvent -= value;}
		}

		private _IGrFingerXCtrlEvents_SensorPlugEventHandler SensorPlugEvent ;

		/// <summary>
		/// Occurs when the ActiveX control raises the specified event.
		/// </summary>
		public event _IGrFingerXCtrlEvents_SensorPlugEventHandler SensorPlug
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {SensorPlugEvent += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {SensorPlugEvent -= value;}
		}

		/// <summary>
		/// Returns the version of GrFingerX that the ActiveX control is compiled upon.
		/// </summary>
		public virtual int GetGrFingerVersion(
			ref byte majorRelease, ref byte minorRelease)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetGrFingerVersion", AxHost.ActiveXInvokeKind.MethodInvoke);
			// The int return is the control's status code, passed back unchanged. The ref
			// arguments are filled in by the control on return.
			return  ocx.GetGrFingerVersion(ref majorRelease, ref minorRelease);
		}

		/// <summary>
		/// Sets the colors for the display of the biometric criteria (minutiae, 
		/// segments and lignes of inclination).
		/// </summary>
		public virtual int SetBiometricDisplayColors(
			int minutiaeColor, int minutiaeMatchedColor, 
			int segmentColor, int segmentMatchedColor, 
			int inclinationColor, int inclinationMatchedColor)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("SetBiometricDisplayColors", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.SetBiometricDisplayColors(minutiaeColor, minutiaeMatchedColor, 
				segmentColor, segmentMatchedColor, 
				inclinationColor, inclinationMatchedColor);
		}

		/// <summary>
		/// Displays the characteristics in the template onto the image.
		/// </summary>
		public virtual int BiometricDisplay(
			ref byte[] tptQuery, ref object rawImage, 
			int width, int height, int res, 
			int hdc, ref stdole.IPictureDisp handler, 
			int matchContext)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("BiometricDisplay", AxHost.ActiveXInvokeKind.MethodInvoke);
			// hdc and handler are alternative drawing targets passed straight to the control. The
			// device context travels as an int, as the interop signature requires.
			return  ocx.BiometricDisplay(ref tptQuery, ref rawImage, 
				width, height, res, 
				hdc, ref handler, 
				matchContext);
		}

		/// <summary>
		/// Determines the characteristics of an image in a template.
		/// </summary>
		public virtual int Extract(
			ref object rawImage, int width, int height, int res, 
			ref byte[] tpt, ref int tptSize, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Extract", AxHost.ActiveXInvokeKind.MethodInvoke);
			// tpt receives the extracted template and tptSize its size. width, height and res must
			// describe rawImage.
			return  ocx.Extract(ref rawImage, width, height, res, 
				ref tpt, ref tptSize, 
				context);
		}

		/// <summary>
		/// Converts a raw image into a bitmap.
		/// </summary>
		public virtual int CapRawImageToHandle(
			ref object rawImage, int width, int height, 
			int hdc, ref stdole.IPictureDisp handler)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapRawImageToHandle", AxHost.ActiveXInvokeKind.MethodInvoke);
			// width and height must be the dimensions of rawImage, for example the ones delivered
			// with it in ImageAcquired.
			return  ocx.CapRawImageToHandle(ref rawImage, width, height, 
				hdc, ref handler);
		}

		/// <summary>
		/// Loads an image from a file.
		/// </summary>
		public virtual int CapLoadImageFromFile(string fileName, int res)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapLoadImageFromFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapLoadImageFromFile(fileName, res);
		}

		/// <summary>
		/// Saves a raw image to a file in TIFF, JPEG or bitmap format.
		/// </summary>
		public virtual int CapSaveRawImageToFile(
			ref object rawImage, int width, int height, 
			string fileName, int imageFormat)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapSaveRawImageToFile", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapSaveRawImageToFile(ref rawImage, width, height, 
				fileName, imageFormat);
		}

		/// <summary>
		/// Stops the capture of a fingerprint.
		/// </summary>
		public virtual int CapStopCapture(string idSensor)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapStopCapture", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapStopCapture(idSensor);
		}

		/// <summary>
		/// Starts the capture of a fingerprint.
		/// </summary>
		public virtual int CapStartCapture(string idSensor)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapStartCapture", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapStartCapture(idSensor);
		}

		/// <summary>
		/// Terminates use of the sensor.  
		/// </summary>
		public virtual int CapFinalize()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapFinalize", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapFinalize();
		}

		/// <summary>
		/// Prepares use of the sensor.  
		/// </summary>
		public virtual int CapInitialize()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CapInitialize", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CapInitialize();
		}

		/// <summary>
		/// Get verification result criteria (verification threshold and rotation tolerance) 
		/// to set during the next verification operation.
		/// </summary>
		public virtual int GetVerifyParameters(ref int verifyThreshold, ref int verifyRotationTolerance, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetVerifyParameters", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.GetVerifyParameters(ref verifyThreshold, ref verifyRotationTolerance, 
				context);
		}

		/// <summary>
		/// Gets the identification result criteria (identification threshold and rotation tolerance) 
		/// to be set during the next identification operation.
		/// </summary>
		public virtual int GetIdentifyParameters(ref int identifyThreshold, ref int identifyRotationTolerance, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetIdentifyParameters", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.GetIdentifyParameters(ref identifyThreshold, ref identifyRotationTolerance, 
				context);
		}

		/// <summary>
		/// Sets the verification result criteria (verification threshold, rotation tolerance).
		/// </summary>
		public virtual int SetVerifyParameters(int verifyThreshold, int verifyRotationTolerance, 
			int context)
		{
			// The thresholds apply to later Verify calls in the given context only.
			// GetVerifyParameters reads them back per context.
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("SetVerifyParameters", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.SetVerifyParameters(verifyThreshold, verifyRotationTolerance, 
				context);
		}

		/// <summary>
		/// Sets the identification result criteria (identification threshold and rotation tolerance).
		/// </summary>
		public virtual int SetIdentifyParameters(int identifyThreshold, int identifyRotationTolerance, 
			int context)
		{
			// Same as SetVerifyParameters, but for the Identify calls in the given context.
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("SetIdentifyParameters", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.SetIdentifyParameters(identifyThreshold, identifyRotationTolerance, 
				context);
		}

		/// <summary>
		/// Identifies an individual.
		/// </summary>
		public virtual int Identify(ref byte[] templateReference, 
			ref int identifyScore, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Identify", AxHost.ActiveXInvokeKind.MethodInvoke);
			// Called once per reference template against the prepared query. identifyScore
			// receives the score for that one reference.
			return  ocx.Identify(ref templateReference, 
				ref identifyScore, 
				context);
		}

		/// <summary>
		/// Prepares for a 1:n identification.
		/// </summary>
		public virtual int IdentifyPrepare(ref byte[] templateQuery, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("IdentifyPrepare", AxHost.ActiveXInvokeKind.MethodInvoke);
			// Identify takes no query template. The query it matches against therefore comes from
			// an earlier IdentifyPrepare on the same context value.
			return  ocx.IdentifyPrepare(ref templateQuery, 
				context);
		}

		/// <summary>
		/// Verifies an individual.
		/// </summary>
		public virtual int Verify(ref byte[] queryTemplate, 
			ref byte[] referenceTemplate, 
			ref int verifyScore, 
			int context)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Verify", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.Verify(ref queryTemplate, 
				ref referenceTemplate, 
				ref verifyScore, 
				context);
		}

		/// <summary>
		/// Destroys a matching context.
		/// </summary>
		public virtual int DestroyContext(int contextId)
		{
			// Use only an id obtained from CreateContext. The context parameter of the other
			// matching methods selects the same contexts.
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("DestroyContext", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.DestroyContext(contextId);
		}

		/// <summary>
		/// Creates a matching context.
		/// </summary>
		public virtual int CreateContext(ref int contextId)
		{
			// contextId receives the new context's id. Pass that same id to the matching calls,
			// then to DestroyContext when done.
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CreateContext", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.CreateContext(ref contextId);
		}

		/// <summary>
		/// Terminates use of the matcher.  
		/// </summary>
		public new virtual int Finalize()
		{
			// The 'new' modifier hides Object.Finalize, so this is an ordinary method and not a
			// destructor. The garbage collector never calls it. It only runs when called
			// explicitly, and it forwards to the control's own Finalize.
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Finalize", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.Finalize();
		}

		/// <summary>
		/// Prepares use of the matcher.  
		/// </summary>
		public virtual int Initialize()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Initialize", AxHost.ActiveXInvokeKind.MethodInvoke);
			return  ocx.Initialize();
		}

		/// <summary>
		/// Builds the event sink from this.ocx. If AttachInterfaces has not set ocx, the cookie
		/// cannot be built and none of the five events is ever raised. The multicaster has to exist
		/// before the cookie, because the cookie connects that object.
		/// </summary>
		protected override void CreateSink() 
		{
			try 
			{
				// Create an instance of the event multicaster.
				eventMulticaster = new  AxGrFingerXCtrlEventMulticaster(this) ;
				// Create a connection point between the object and sink for the events.
				cookie = new ConnectionPointCookie(this.ocx, eventMulticaster, typeof(global::GrFingerXLib._IGrFingerXCtrlEvents));

			}
			catch (System.Exception) 
			{
			}
		}

		/// <summary>
		/// If CreateSink never assigned the cookie, Disconnect throws here and the catch absorbs
		/// it. Teardown therefore goes on whether or not a sink was connected.
		/// </summary>
		protected override void DetachSink() 
		{
			try 
			{
				// Close the connection point.
				cookie.Disconnect() ;
			}
			catch (System.Exception) 
			{
			}
		}

		protected override void AttachInterfaces() 
		{
			try 
			{
				// A failed cast or a failed GetOcx leaves ocx null. From then on, every wrapper
				// method throws InvalidActiveXStateException.
				this.ocx = (global::GrFingerXLib.IGrFingerXCtrl)this.GetOcx() ;
			}
			catch (System.Exception) 
			{
			}
		}

		/// <summary>
		/// Internal, so only code in this assembly can raise the event. Handlers run in
		/// subscription order, on whatever thread invokes this method. An exception from a handler
		/// stops the later handlers and goes back to the caller.
		/// </summary>
		internal void RaiseOnImageAcquired(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e)
		{
			// The null check skips the call when nobody has subscribed. An event with no handlers
			// is simply dropped.
			if (ImageAcquiredEvent != null) ImageAcquiredEvent(sender, e) ;
		}

		internal void RaiseOnFingerDown(object sender, _IGrFingerXCtrlEvents_FingerDownEvent e)
		{
			if (FingerDownEvent != null) FingerDownEvent(sender, e) ;
		}

		internal void RaiseOnFingerUp(object sender, _IGrFingerXCtrlEvents_FingerUpEvent e)
		{
			if (FingerUpEvent != null) FingerUpEvent(sender, e) ;
		}

		internal void RaiseOnSensorUnplug(object sender, _IGrFingerXCtrlEvents_SensorUnplugEvent e)
		{
			if (SensorUnplugEvent != null) SensorUnplugEvent(sender, e) ;
		}

		internal void RaiseOnSensorPlug(object sender, _IGrFingerXCtrlEvents_SensorPlugEvent e)
		{
			if (SensorPlugEvent != null) SensorPlugEvent(sender, e) ;
		}

	}

    /// <summary>
    /// Event class.
    /// </summary>
    public class _IGrFingerXCtrlEvents_ImageAcquiredEvent
    {
		/// <summary>
		/// Holds the sensor id that the Cap methods take as idSensor.
		/// </summary>
		public string idSensor ;
		public int width ;
		public int height ;
		/// <summary>
		/// Raw image data exactly as the control delivered it. Pass it to Extract,
		/// CapRawImageToHandle or CapSaveRawImageToFile together with this event's width, height
		/// and res.
		/// </summary>
		public object rawImage ;
		public int res ;

		/// <summary>
		/// Stores the values as given. Nothing is validated or copied.
		/// </summary>
		public	_IGrFingerXCtrlEvents_ImageAcquiredEvent(string idSensor, 
			int width, 
			int height, 
			object rawImage, 
			int res)
		{
			this.idSensor = idSensor ;
			this.width = width ;
			this.height = height ;
			this.rawImage = rawImage ;
			this.res = res ;
		}

    }

    /// <summary>
    /// Event class.
    /// </summary>
    public class _IGrFingerXCtrlEvents_FingerDownEvent
    {
		public string idSensor ;

		public	_IGrFingerXCtrlEvents_FingerDownEvent(string idSensor)
		{
			this.idSensor = idSensor ;
		}

    }

    /// <summary>
    /// Event class.
    /// </summary>
    public class _IGrFingerXCtrlEvents_FingerUpEvent
    {
		public string idSensor ;

		public	_IGrFingerXCtrlEvents_FingerUpEvent(string idSensor)
		{
			this.idSensor = idSensor ;
		}

    }

    /// <summary>
    /// Event class.
    /// </summary>
    public class _IGrFingerXCtrlEvents_SensorUnplugEvent
    {
		public string idSensor ;

		public	_IGrFingerXCtrlEvents_SensorUnplugEvent(string idSensor)
		{
			this.idSensor = idSensor ;
		}

    }

    /// <summary>
    /// Event class.
    /// </summary>
    public class _IGrFingerXCtrlEvents_SensorPlugEvent
    {
		public string idSensor ;

		public	_IGrFingerXCtrlEvents_SensorPlugEvent(string idSensor)
		{
			this.idSensor = idSensor ;
		}

    }

    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_ImageAcquiredEventHandler(object sender, 
		_IGrFingerXCtrlEvents_ImageAcquiredEvent e);

    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_FingerDownEventHandler(object sender, 
		_IGrFingerXCtrlEvents_FingerDownEvent e);

    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_FingerUpEventHandler(object sender, 
		_IGrFingerXCtrlEvents_FingerUpEvent e);

    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_SensorUnplugEventHandler(object sender, 
		_IGrFingerXCtrlEvents_SensorUnplugEvent e);

    /// <summary>
    /// Delegate declaration.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_SensorPlugEventHandler(object sender, 
		_IGrFingerXCtrlEvents_SensorPlugEvent e);
}
