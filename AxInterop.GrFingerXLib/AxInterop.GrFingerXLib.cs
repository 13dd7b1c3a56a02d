/*
 * Receives the fingerprint control's COM event callbacks and passes each one on to the owning
 * AxGrFingerXCtrl. Every handler packs its arguments into an event object and calls the matching
 * Raise method on the parent, with the parent as sender.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace AxInterop.GrFingerXLib
{
	public class AxGrFingerXCtrlEventMulticaster : global::GrFingerXLib._IGrFingerXCtrlEvents
	{
		/// <summary>
		/// Every callback is forwarded to this control. It is set only by the constructor.
		/// </summary>
		private AxGrFingerXCtrl parent;

		public AxGrFingerXCtrlEventMulticaster(AxGrFingerXCtrl parent)
		{
			this.parent = parent;
		}

		public virtual void ImageAcquired(string idSensor, int width, int height, ref object rawImage, int res)
		{
			_IGrFingerXCtrlEvents_ImageAcquiredEvent e = new _IGrFingerXCtrlEvents_ImageAcquiredEvent(idSensor, width, height, rawImage, res);
			
			parent.RaiseOnImageAcquired(parent, e);

			// Runs after the handlers, so a handler that replaces e.rawImage changes the image
			// passed back through the ref parameter.
			rawImage = e.rawImage;
		}

		public virtual void FingerDown(string idSensor)
		{
			_IGrFingerXCtrlEvents_FingerDownEvent e = new _IGrFingerXCtrlEvents_FingerDownEvent(idSensor);
			
			parent.RaiseOnFingerDown(parent, e);

		}

		public virtual void FingerUp(string idSensor)
		{
			_IGrFingerXCtrlEvents_FingerUpEvent e = new _IGrFingerXCtrlEvents_FingerUpEvent(idSensor);
			
			parent.RaiseOnFingerUp(parent, e);

		}

		public virtual void SensorUnplug(string idSensor)
		{
			_IGrFingerXCtrlEvents_SensorUnplugEvent e = new _IGrFingerXCtrlEvents_SensorUnplugEvent(idSensor);
			
			parent.RaiseOnSensorUnplug(parent, e);
		}

		public virtual void SensorPlug(string idSensor)
		{
			_IGrFingerXCtrlEvents_SensorPlugEvent e = new _IGrFingerXCtrlEvents_SensorPlugEvent(idSensor);
			
			parent.RaiseOnSensorPlug(parent, e);
		}


	}
}
