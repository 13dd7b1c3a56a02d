using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// The two control wrappers: each event goes from the multicaster through the wrapper to its
	/// handlers, and every call into the control is refused while none is attached.
	/// </summary>
	public class WrapperTests
	{
		[Fact]
		public void AxGrFingerXLibEventsReachHandlers()
		{
			AxGrFingerXLib.AxGrFingerXCtrl control = new AxGrFingerXLib.AxGrFingerXCtrl();
			List<string> seen = new List<string>();
			control.SensorPlug += (s, e) => seen.Add("plug " + e.idSensor);
			control.SensorUnplug += (s, e) => seen.Add("unplug " + e.idSensor);
			control.FingerDown += (s, e) => seen.Add("down " + e.idSensor);
			control.FingerUp += (s, e) => seen.Add("up " + e.idSensor);
			control.ImageAcquired += (s, e) => { seen.Add("image " + e.idSensor + " " + e.width + "x" + e.height + " " + e.res + " " + e.rawImage); e.rawImage = "replaced"; };
			SendEvents(new AxGrFingerXLib.AxGrFingerXCtrlEventMulticaster(control), seen);
		}

		[Fact]
		public void AxInteropGrFingerXLibEventsReachHandlers()
		{
			AxInterop.GrFingerXLib.AxGrFingerXCtrl control = new AxInterop.GrFingerXLib.AxGrFingerXCtrl();
			List<string> seen = new List<string>();
			control.SensorPlug += (s, e) => seen.Add("plug " + e.idSensor);
			control.SensorUnplug += (s, e) => seen.Add("unplug " + e.idSensor);
			control.FingerDown += (s, e) => seen.Add("down " + e.idSensor);
			control.FingerUp += (s, e) => seen.Add("up " + e.idSensor);
			control.ImageAcquired += (s, e) => { seen.Add("image " + e.idSensor + " " + e.width + "x" + e.height + " " + e.res + " " + e.rawImage); e.rawImage = "replaced"; };
			SendEvents(new AxInterop.GrFingerXLib.AxGrFingerXCtrlEventMulticaster(control), seen);
		}

		[Fact]
		public void CallsWithoutControlThrow()
		{
			byte major = 0, minor = 0;
			Assert.Throws<AxHost.InvalidActiveXStateException>(() => new AxGrFingerXLib.AxGrFingerXCtrl().CapInitialize());
			Assert.Throws<AxHost.InvalidActiveXStateException>(() => new AxInterop.GrFingerXLib.AxGrFingerXCtrl().GetGrFingerVersion(ref major, ref minor));
		}

		/// <summary>
		/// Sends the five events into a wrapper's multicaster the way the control does, through its
		/// events interface, and checks that the handlers saw each one and replaced the image.
		/// </summary>
		private static void SendEvents(GrFingerXLib._IGrFingerXCtrlEvents multicaster, List<string> seen)
		{
			object rawImage = "raw";

			multicaster.SensorPlug("s1");
			multicaster.FingerDown("s1");
			multicaster.ImageAcquired("s1", 3, 2, ref rawImage, 500);
			multicaster.FingerUp("s1");
			multicaster.SensorUnplug("s1");

			Assert.Equal(new[] { "plug s1", "down s1", "image s1 3x2 500 raw", "up s1", "unplug s1" }, seen);
			Assert.Equal("replaced", rawImage);
		}
	}
}
