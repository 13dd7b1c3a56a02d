/*
 * Hosts a fingerprint ActiveX control on Windows Forms through AxHost and exposes its COM methods
 * and events as .NET members. When AxHost creates the COM object it calls AttachInterfaces, which
 * stores the typed interface in ocx; each public method then checks ocx and forwards its
 * arguments, returning the COM int result unchanged. CreateSink connects an
 * AxGrFingerXCtrlEventMulticaster to the object's event connection point, and DetachSink
 * disconnects it. Incoming COM events reach the multicaster, which packs the arguments into an
 * event object and calls the matching RaiseOn method on the control. That method invokes the
 * delegate chain built by the event's add and remove accessors.
 */
namespace AxGrFingerXLib
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// DesignTimeVisible lets the Windows Forms designer show the control, Clsid names the COM
    /// class AxHost creates, and DefaultEvent picks SensorPlug as the event the designer wires on
    /// double-click.
    /// </summary>
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    [AxHost.ClsidAttribute("{71944dd6-b5d2-4558-ad02-0435cb2b39df}")]
    [System.ComponentModel.DefaultEventAttribute("SensorPlug")]
    public class AxGrFingerXCtrl : AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces casts the hosted object successfully; if the cast throws,
        /// the exception only goes to debug output and ocx stays null, so every forwarding method
        /// throws InvalidActiveXStateException.
        /// </summary>
        private GrFingerXLib.IGrFingerXCtrl ocx;

        /// <summary>
        /// Holds the sink object handed to the connection point, so it stays referenced by the
        /// control for as long as events can arrive.
        /// </summary>
        private AxGrFingerXCtrlEventMulticaster eventMulticaster;

        /// <summary>
        /// Set only when CreateSink connects; if that failed it stays null, and DetachSink's
        /// Disconnect call then throws a NullReferenceException that the catch writes to debug
        /// output.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Backing delegates for the five public events; each is null while it has no subscribers,
        /// which is why every RaiseOn method tests for null before invoking.
        /// </summary>
        private _IGrFingerXCtrlEvents_SensorPlugEventHandler _SensorPlugEventHandler;
        private _IGrFingerXCtrlEvents_SensorUnplugEventHandler _SensorUnplugEventHandler;
        private _IGrFingerXCtrlEvents_FingerUpEventHandler _FingerUpEventHandler;
        private _IGrFingerXCtrlEvents_FingerDownEventHandler _FingerDownEventHandler;
        private _IGrFingerXCtrlEvents_ImageAcquiredEventHandler _ImageAcquiredEventHandler;
        
        /// <summary>
        /// The base constructor gets the same CLSID as the Clsid attribute; AxHost uses it to
        /// create the COM object, so the two must agree.
        /// </summary>
        public AxGrFingerXCtrl() : 
                base("71944dd6-b5d2-4558-ad02-0435cb2b39df")
        {
        }
        
        /// <summary>
        /// Custom accessors keep subscribers in _SensorPlugEventHandler. Delegate.Combine with a
        /// null field returns just the new handler, and removing the last handler returns null.
        /// Adding one handler twice makes it run twice, and each Remove drops one occurrence.
        /// </summary>
        public event _IGrFingerXCtrlEvents_SensorPlugEventHandler SensorPlug
        {
            // Synchronized makes each instance accessor lock on the control object, so concurrent
            // add and remove calls cannot overwrite each other's read-modify-write of the field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._SensorPlugEventHandler = ((_IGrFingerXCtrlEvents_SensorPlugEventHandler)(System.Delegate.Combine(this._SensorPlugEventHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._SensorPlugEventHandler = ((_IGrFingerXCtrlEvents_SensorPlugEventHandler)(System.Delegate.Remove(this._SensorPlugEventHandler, value)));
            }
        }
        
        /// <summary>
        /// Same pattern as SensorPlug, backed by _SensorUnplugEventHandler.
        /// </summary>
        public event _IGrFingerXCtrlEvents_SensorUnplugEventHandler SensorUnplug
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._SensorUnplugEventHandler = ((_IGrFingerXCtrlEvents_SensorUnplugEventHandler)(System.Delegate.Combine(this._SensorUnplugEventHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._SensorUnplugEventHandler = ((_IGrFingerXCtrlEvents_SensorUnplugEventHandler)(System.Delegate.Remove(this._SensorUnplugEventHandler, value)));
            }
        }
        
        /// <summary>
        /// Same pattern as SensorPlug, backed by _FingerUpEventHandler.
        /// </summary>
        public event _IGrFingerXCtrlEvents_FingerUpEventHandler FingerUp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._FingerUpEventHandler = ((_IGrFingerXCtrlEvents_FingerUpEventHandler)(System.Delegate.Combine(this._FingerUpEventHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._FingerUpEventHandler = ((_IGrFingerXCtrlEvents_FingerUpEventHandler)(System.Delegate.Remove(this._FingerUpEventHandler, value)));
            }
        }
        
        /// <summary>
        /// Same pattern as SensorPlug, backed by _FingerDownEventHandler.
        /// </summary>
        public event _IGrFingerXCtrlEvents_FingerDownEventHandler FingerDown
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._FingerDownEventHandler = ((_IGrFingerXCtrlEvents_FingerDownEventHandler)(System.Delegate.Combine(this._FingerDownEventHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._FingerDownEventHandler = ((_IGrFingerXCtrlEvents_FingerDownEventHandler)(System.Delegate.Remove(this._FingerDownEventHandler, value)));
            }
        }
        
        /// <summary>
        /// Same pattern as SensorPlug, backed by _ImageAcquiredEventHandler.
        /// </summary>
        public event _IGrFingerXCtrlEvents_ImageAcquiredEventHandler ImageAcquired
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._ImageAcquiredEventHandler = ((_IGrFingerXCtrlEvents_ImageAcquiredEventHandler)(System.Delegate.Combine(this._ImageAcquiredEventHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._ImageAcquiredEventHandler = ((_IGrFingerXCtrlEvents_ImageAcquiredEventHandler)(System.Delegate.Remove(this._ImageAcquiredEventHandler, value)));
            }
        }
        
        /// <summary>
        /// Like every method below, it throws if the COM interface is not attached and otherwise
        /// forwards the call. It returns the COM int as is, so callers must read success or failure
        /// from that value.
        /// </summary>
        public virtual int Initialize()
        {
            // ocx is null before AxHost has created and attached the COM object, or after a failed
            // cast in AttachInterfaces.
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Initialize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Initialize();
        }
        
        /// <summary>
        /// Forwards to the COM Finalize and passes its int result back without checking it.
        /// </summary>
        public virtual int Finalize()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Finalize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Finalize();
        }
        
        /// <summary>
        /// contextId is ref, so the COM call can write a value back into the caller's variable.
        /// </summary>
        public virtual int CreateContext(ref int contextId)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CreateContext", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CreateContext(ref contextId);
        }
        
        public virtual int DestroyContext(int contextId)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DestroyContext", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.DestroyContext(contextId);
        }
        
        /// <summary>
        /// All three ref arguments go to COM by reference, so after the call the caller's template
        /// arrays and verifyScore hold whatever the COM method left in them.
        /// </summary>
        public virtual int Verify(ref byte[] queryTemplate, ref byte[] referenceTemplate, ref int verifyScore, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Verify", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Verify(ref queryTemplate, ref referenceTemplate, ref verifyScore, context);
        }
        
        /// <summary>
        /// The wrapper keeps no state between IdentifyPrepare and Identify; anything tying the two
        /// calls together lives in the COM object and is selected only by the context argument.
        /// </summary>
        public virtual int IdentifyPrepare(ref byte[] templateQuery, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IdentifyPrepare", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.IdentifyPrepare(ref templateQuery, context);
        }
        
        /// <summary>
        /// identifyScore is ref so the COM call can write its score back; templateReference is
        /// passed by reference too and may come back as a different array.
        /// </summary>
        public virtual int Identify(ref byte[] templateReference, ref int identifyScore, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Identify", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Identify(ref templateReference, ref identifyScore, context);
        }
        
        /// <summary>
        /// The three ints go to COM as given; no range check happens here.
        /// </summary>
        public virtual int SetIdentifyParameters(int identifyThreshold, int identifyRotationTolerance, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetIdentifyParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetIdentifyParameters(identifyThreshold, identifyRotationTolerance, context);
        }
        
        /// <summary>
        /// The three ints go to COM as given; no range check happens here.
        /// </summary>
        public virtual int SetVerifyParameters(int verifyThreshold, int verifyRotationTolerance, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetVerifyParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetVerifyParameters(verifyThreshold, verifyRotationTolerance, context);
        }
        
        /// <summary>
        /// The two ref ints are outputs filled by the COM call for the given context.
        /// </summary>
        public virtual int GetIdentifyParameters(ref int identifyThreshold, ref int identifyRotationTolerance, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetIdentifyParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetIdentifyParameters(ref identifyThreshold, ref identifyRotationTolerance, context);
        }
        
        /// <summary>
        /// The two ref ints are outputs filled by the COM call for the given context.
        /// </summary>
        public virtual int GetVerifyParameters(ref int verifyThreshold, ref int verifyRotationTolerance, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetVerifyParameters", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetVerifyParameters(ref verifyThreshold, ref verifyRotationTolerance, context);
        }
        
        /// <summary>
        /// Forwards with no arguments; the int result is returned unchecked.
        /// </summary>
        public virtual int CapInitialize()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapInitialize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapInitialize();
        }
        
        public virtual int CapFinalize()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapFinalize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapFinalize();
        }
        
        /// <summary>
        /// The sensor id string is passed as is; the event objects below carry sensor ids as
        /// strings too.
        /// </summary>
        public virtual int CapStartCapture(string idSensor)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapStartCapture", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapStartCapture(idSensor);
        }
        
        public virtual int CapStopCapture(string idSensor)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapStopCapture", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapStopCapture(idSensor);
        }
        
        /// <summary>
        /// rawImage is typed object and passed by ref, so whatever the caller holds, for example
        /// the rawImage from an ImageAcquired event, goes to COM as an untyped value.
        /// </summary>
        public virtual int CapSaveRawImageToFile(ref object rawImage, int width, int height, string fileName, int imageFormat)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapSaveRawImageToFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapSaveRawImageToFile(ref rawImage, width, height, fileName, imageFormat);
        }
        
        /// <summary>
        /// fileName and res are forwarded unchanged; the int result is returned unchecked.
        /// </summary>
        public virtual int CapLoadImageFromFile(string fileName, int res)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapLoadImageFromFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.CapLoadImageFromFile(fileName, res);
        }
        
        /// <summary>
        /// Converts the caller's Image to the IPictureDisp the COM interface takes, calls COM, and
        /// converts the result back into handler.
        /// </summary>
        public virtual int CapRawImageToHandle(ref object rawImage, int width, int height, int hdc, ref System.Drawing.Image handler)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CapRawImageToHandle", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The COM signature wants stdole.IPictureDisp, not System.Drawing.Image, so the AxHost
            // helper converts it before the call.
            stdole.IPictureDisp handlerIPictureDisp = ((stdole.IPictureDisp)(System.Windows.Forms.AxHost.GetIPictureFromPicture(handler)));
            int retVal = this.ocx.CapRawImageToHandle(ref rawImage, width, height, hdc, ref handlerIPictureDisp);
            // The conversion back runs whatever retVal holds, so the caller's handler is replaced
            // by a new Image built from the IPictureDisp even when the COM call reports failure.
            handler = System.Windows.Forms.AxHost.GetPictureFromIPicture(handlerIPictureDisp);
            return retVal;
        }
        
        /// <summary>
        /// tpt and tptSize are ref so the COM call can write template bytes and a size back into
        /// the caller's variables.
        /// </summary>
        public virtual int Extract(ref object rawImage, int width, int height, int res, ref byte[] tpt, ref int tptSize, int context)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Extract", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.Extract(ref rawImage, width, height, res, ref tpt, ref tptSize, context);
        }
        
        /// <summary>
        /// Uses the same IPictureDisp round trip as CapRawImageToHandle, so handler is likewise
        /// replaced after the call whatever its result.
        /// </summary>
        public virtual int BiometricDisplay(ref byte[] tptQuery, ref object rawImage, int width, int height, int res, int hdc, ref System.Drawing.Image handler, int matchContext)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("BiometricDisplay", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            stdole.IPictureDisp handlerIPictureDisp = ((stdole.IPictureDisp)(System.Windows.Forms.AxHost.GetIPictureFromPicture(handler)));
            int retVal = this.ocx.BiometricDisplay(ref tptQuery, ref rawImage, width, height, res, hdc, ref handlerIPictureDisp, matchContext);
            handler = System.Windows.Forms.AxHost.GetPictureFromIPicture(handlerIPictureDisp);
            return retVal;
        }
        
        /// <summary>
        /// The six color ints are forwarded unchanged.
        /// </summary>
        public virtual int SetBiometricDisplayColors(int minutiaeColor, int minutiaeMatchedColor, int segmentColor, int segmentMatchedColor, int inclinationColor, int inclinationMatchedColor)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetBiometricDisplayColors", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetBiometricDisplayColors(minutiaeColor, minutiaeMatchedColor, segmentColor, segmentMatchedColor, inclinationColor, inclinationMatchedColor);
        }
        
        /// <summary>
        /// The two ref bytes are filled by the COM call.
        /// </summary>
        public virtual int GetGrFingerVersion(ref byte majorRelease, ref byte minorRelease)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetGrFingerVersion", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.GetGrFingerVersion(ref majorRelease, ref minorRelease);
        }
        
        ///<summary>
        ///Creates the connection point between this control (the wrapper) the control it is wrapping (ocx).
        ///</summary>
        protected override void CreateSink()
        {
            // AxHost calls this when it sets up event handling. The multicaster gets this control
            // as parent, so COM events can reach the RaiseOn methods.
            try
            {
                this.eventMulticaster = new AxGrFingerXCtrlEventMulticaster(this);
                // The interface type picks the connection point to join; from here the COM object
                // calls the multicaster's methods for each event.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(GrFingerXLib._IGrFingerXCtrlEvents));
            }
            catch (System.Exception ex)
            {
                // Failure is only written to debug output, so the control keeps working but none
                // of its events will fire.
                System.Diagnostics.Debug.WriteLine(("Exception creating connection point to sink interface : " + ex.Message));
            }
        }
        
        ///<summary>
        ///Detaches the connection point between this control (the wrapper) the control it is wrapping (ocx).
        ///</summary>
        protected override void DetachSink()
        {
            try
            {
                // Disconnecting ends event delivery to the multicaster; after this no RaiseOn
                // method is called from COM.
                this.cookie.Disconnect();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Exception detaching connection point from sink interface : " + ex.Message));
            }
        }
        
        ///<summary>
        ///Called when the ocx property is set to allow us to cast the Com control to one of GrFingerXLib
        ///</summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the hosted COM object, and the cast asks it for IGrFingerXCtrl;
                // an object that lacks it throws InvalidCastException, which is caught below.
                this.ocx = ((GrFingerXLib.IGrFingerXCtrl)(this.GetOcx()));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Exception creating IGrFingerXCtrl from ocx : " + ex.Message));
            }
        }
        
        // Lets the container fire events we receive
        internal void RaiseOnSensorPlug(object sender, _IGrFingerXCtrlEvents_SensorPlugEvent e)
        {
            // With no subscribers the event is dropped; nothing is queued for later subscribers.
            if ((this._SensorPlugEventHandler != null))
            {
                this._SensorPlugEventHandler(sender, e);
            }
        }
        
        // Lets the container fire events we receive
        internal void RaiseOnSensorUnplug(object sender, _IGrFingerXCtrlEvents_SensorUnplugEvent e)
        {
            // With no subscribers the event is dropped.
            if ((this._SensorUnplugEventHandler != null))
            {
                this._SensorUnplugEventHandler(sender, e);
            }
        }
        
        // Lets the container fire events we receive
        internal void RaiseOnFingerUp(object sender, _IGrFingerXCtrlEvents_FingerUpEvent e)
        {
            // With no subscribers the event is dropped.
            if ((this._FingerUpEventHandler != null))
            {
                this._FingerUpEventHandler(sender, e);
            }
        }
        
        // Lets the container fire events we receive
        internal void RaiseOnFingerDown(object sender, _IGrFingerXCtrlEvents_FingerDownEvent e)
        {
            // With no subscribers the event is dropped.
            if ((this._FingerDownEventHandler != null))
            {
                this._FingerDownEventHandler(sender, e);
            }
        }
        
        // Lets the container fire events we receive
        internal void RaiseOnImageAcquired(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e)
        {
            // With no subscribers the event is dropped; handlers still run on the same event
            // object, so changes they make to its rawImage field are seen by the multicaster
            // afterwards.
            if ((this._ImageAcquiredEventHandler != null))
            {
                this._ImageAcquiredEventHandler(sender, e);
            }
        }
    }
    
    /// <summary>
    /// In all five delegate types, sender is the AxGrFingerXCtrl, because the multicaster passes
    /// its parent, not itself.
    /// </summary>
    public delegate void _IGrFingerXCtrlEvents_SensorPlugEventHandler(object sender, _IGrFingerXCtrlEvents_SensorPlugEvent e);
    
    public delegate void _IGrFingerXCtrlEvents_SensorUnplugEventHandler(object sender, _IGrFingerXCtrlEvents_SensorUnplugEvent e);
    
    public delegate void _IGrFingerXCtrlEvents_FingerUpEventHandler(object sender, _IGrFingerXCtrlEvents_FingerUpEvent e);
    
    public delegate void _IGrFingerXCtrlEvents_FingerDownEventHandler(object sender, _IGrFingerXCtrlEvents_FingerDownEvent e);
    
    public delegate void _IGrFingerXCtrlEvents_ImageAcquiredEventHandler(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e);
    
    /// <summary>
    ///Event object for SensorPlug event
    ///</summary>
    public class _IGrFingerXCtrlEvents_SensorPlugEvent
    {
        /// <summary>
        /// Public field set once by the constructor; handlers can still change it.
        /// </summary>
        public string idSensor;
        
        public _IGrFingerXCtrlEvents_SensorPlugEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }
    
    /// <summary>
    ///Event object for SensorUnplug event
    ///</summary>
    public class _IGrFingerXCtrlEvents_SensorUnplugEvent
    {
        /// <summary>
        /// Public field set once by the constructor.
        /// </summary>
        public string idSensor;
        
        public _IGrFingerXCtrlEvents_SensorUnplugEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }
    
    /// <summary>
    ///Event object for FingerUp event
    ///</summary>
    public class _IGrFingerXCtrlEvents_FingerUpEvent
    {
        /// <summary>
        /// Public field set once by the constructor.
        /// </summary>
        public string idSensor;
        
        public _IGrFingerXCtrlEvents_FingerUpEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }
    
    /// <summary>
    ///Event object for FingerDown event
    ///</summary>
    public class _IGrFingerXCtrlEvents_FingerDownEvent
    {
        /// <summary>
        /// Public field set once by the constructor.
        /// </summary>
        public string idSensor;
        
        public _IGrFingerXCtrlEvents_FingerDownEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }
    
    /// <summary>
    ///Event object for ImageAcquired event
    ///</summary>
    public class _IGrFingerXCtrlEvents_ImageAcquiredEvent
    {
        /// <summary>
        /// Fields hold the ImageAcquired arguments as received; rawImage stays an untyped object
        /// that can be passed to Extract or the Cap image methods.
        /// </summary>
        public string idSensor;
        
        public int width;
        
        public int height;
        
        /// <summary>
        /// This field is read back by the multicaster after handlers run, so assigning it in a
        /// handler changes the image value returned to COM.
        /// </summary>
        public object rawImage;
        
        public int res;
        
        public _IGrFingerXCtrlEvents_ImageAcquiredEvent(string idSensor, int width, int height, object rawImage, int res)
        {
            this.idSensor = idSensor;
            this.width = width;
            this.height = height;
            this.rawImage = rawImage;
            this.res = res;
        }
    }
    
    /// <summary>
    /// ClassInterfaceType.None stops .NET from generating a class interface for COM, so COM sees
    /// the multicaster only through the _IGrFingerXCtrlEvents interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxGrFingerXCtrlEventMulticaster : GrFingerXLib._IGrFingerXCtrlEvents
    {
        
        /// <summary>
        /// The control whose RaiseOn methods receive every event; it is also used as the sender.
        /// </summary>
        private AxGrFingerXCtrl parent;
        
        public AxGrFingerXCtrlEventMulticaster(AxGrFingerXCtrl parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// Each sink method answers one COM event: it wraps the arguments in a new event object and
        /// hands it to the parent control's matching RaiseOn method.
        /// </summary>
        public virtual void SensorPlug(string idSensor)
        {
            _IGrFingerXCtrlEvents_SensorPlugEvent e = new _IGrFingerXCtrlEvents_SensorPlugEvent(idSensor);
            parent.RaiseOnSensorPlug(parent, e);
        }
        
        public virtual void SensorUnplug(string idSensor)
        {
            _IGrFingerXCtrlEvents_SensorUnplugEvent e = new _IGrFingerXCtrlEvents_SensorUnplugEvent(idSensor);
            parent.RaiseOnSensorUnplug(parent, e);
        }
        
        public virtual void FingerUp(string idSensor)
        {
            _IGrFingerXCtrlEvents_FingerUpEvent e = new _IGrFingerXCtrlEvents_FingerUpEvent(idSensor);
            parent.RaiseOnFingerUp(parent, e);
        }
        
        public virtual void FingerDown(string idSensor)
        {
            _IGrFingerXCtrlEvents_FingerDownEvent e = new _IGrFingerXCtrlEvents_FingerDownEvent(idSensor);
            parent.RaiseOnFingerDown(parent, e);
        }
        
        /// <summary>
        /// rawImage comes from COM by reference, so the value can be sent back after handlers run.
        /// </summary>
        public virtual void ImageAcquired(string idSensor, int width, int height, ref object rawImage, int res)
        {
            _IGrFingerXCtrlEvents_ImageAcquiredEvent e = new _IGrFingerXCtrlEvents_ImageAcquiredEvent(idSensor, width, height, rawImage, res);
            parent.RaiseOnImageAcquired(parent, e);
            // Copies the handler-visible field back into the ref argument. If a handler sets
            // e.rawImage to another object, COM receives that object; if none does, the original
            // value is returned.
            rawImage = e.rawImage;
        }
    }
}
