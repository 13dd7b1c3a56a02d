namespace GrFingerSampleCPPdotNET
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	/// <summary>
	/// The main window: the fingerprint image, the buttons of the jobs and a log of their results.
	/// All work goes through the native GrFinger functions that Module declares.
	/// </summary>
	public unsafe class formMain : Form
	{
		#region CONSTANTS

		private const int GR_OK = 0;
		private const int GR_PLUG = 21;
		private const int GR_FINGER_DOWN = 11;
		private const int GR_DEFAULT_RES = 500;

		#endregion
		#region FIELDS

		internal PictureBox pictureImage;
		internal ListBox listLog;
		internal Button buttonLoad;

		/// <summary>
		/// The callbacks handed to native code, kept referenced for as long as capture runs.
		/// </summary>
		private StatusCallBack statusCallBack;
		private FingerCallBack fingerCallBack;
		private ImageCallBack imageCallBack;

		/// <summary>
		/// The plugged sensors, whose capture is stopped at close. The library's own thread
		/// changes it too, so it is locked.
		/// </summary>
		private List<string> sensors = new List<string>();

		/// <summary>
		/// The current image, a copy of the last one acquired; changed on the UI thread only.
		/// </summary>
		private byte[] rawImage;
		private int imageWidth;
		private int imageHeight;
		private int imageRes;

		#endregion

		/// <summary>
		/// Makes the window and the callbacks; the library is initialized when the window loads.
		/// </summary>
		public formMain()
		{
			this.InitializeComponent();
			this.statusCallBack = new StatusCallBack(this.OnStatus);
			this.fingerCallBack = new FingerCallBack(this.OnFinger);
			this.imageCallBack = new ImageCallBack(this.OnImage);
		}

		private void InitializeComponent()
		{
			this.pictureImage = new PictureBox();
			this.listLog = new ListBox();
			this.buttonLoad = new Button();

			this.pictureImage.BorderStyle = BorderStyle.FixedSingle;
			this.pictureImage.Location = new Point(10, 10);
			this.pictureImage.Size = new Size(280, 360);
			this.pictureImage.SizeMode = PictureBoxSizeMode.Zoom;

			this.listLog.Location = new Point(10, 380);
			this.listLog.Size = new Size(430, 160);
			this.listLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			this.buttonLoad.Location = new Point(300, 10);
			this.buttonLoad.Size = new Size(140, 26);
			this.buttonLoad.Text = "Load image";
			this.buttonLoad.Click += new EventHandler(this.buttonLoad_Click);

			this.ClientSize = new Size(450, 550);
			this.Controls.AddRange(new Control[] { this.pictureImage, this.listLog, this.buttonLoad });
			this.Text = "GrFinger Sample";
			this.Load += new EventHandler(this.formMain_Load);
			this.FormClosed += new FormClosedEventHandler(this.formMain_FormClosed);
		}

		#region FORM EVENTS

		private void formMain_Load(object sender, EventArgs e)
		{
			this.Log("GrInitialize: " + Module.GrInitialize());
			this.Log("GrCapInitialize: " + Module.GrCapInitialize(this.statusCallBack));
		}

		private void formMain_FormClosed(object sender, FormClosedEventArgs e)
		{
			string[] plugged;
			lock (this.sensors)
			{
				plugged = this.sensors.ToArray();
			}
			foreach (string idSensor in plugged)
			{
				CallWithString(idSensor, id => Module.GrCapStopCapture((sbyte*)id));
			}
			Module.GrCapFinalize();
			Module.GrFinalize();
		}

		private void buttonLoad_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Images|*.bmp;*.png;*.jpg;*.jpeg;*.gif;*.tif;*.tiff|All files|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.LoadImage(dialog.FileName);
				}
			}
		}

		#endregion
		#region CAPTURE CALLBACKS

		/// <summary>
		/// A sensor was plugged or unplugged: its capture is started or stopped.
		/// </summary>
		private void OnStatus(sbyte* idSensor, int eventType)
		{
			string id = new string(idSensor);
			lock (this.sensors)
			{
				this.sensors.Remove(id);
				if (eventType == GR_PLUG)
				{
					this.sensors.Add(id);
				}
			}
			if (eventType == GR_PLUG)
			{
				Module.GrCapStartCapture(idSensor, this.fingerCallBack, this.imageCallBack);
			}
			else
			{
				Module.GrCapStopCapture(idSensor);
			}
			this.Post(() => this.Log("Sensor: " + id + ". Event: " + (eventType == GR_PLUG ? "Plugged." : "Unplugged.")));
		}

		private void OnFinger(sbyte* idSensor, int eventType)
		{
			string id = new string(idSensor);
			this.Post(() => this.Log("Sensor: " + id + ". Event: " + (eventType == GR_FINGER_DOWN ? "Finger down." : "Finger up.")));
		}

		/// <summary>
		/// Copies the image while the library still holds it, then shows it on the UI thread.
		/// </summary>
		private void OnImage(sbyte* idSensor, uint width, uint height, byte* rawImage, int res)
		{
			string id = new string(idSensor);
			byte[] copy = new byte[width * height];
			fixed (byte* destination = copy)
			{
				Module.memcpy(destination, rawImage, width * height);
			}
			this.Post(() =>
			{
				this.rawImage = copy;
				this.imageWidth = (int)width;
				this.imageHeight = (int)height;
				this.imageRes = res;
				this.PrintImage();
				this.Log("Sensor: " + id + ". Event: Image captured (" + width + "x" + height + ", " + res + " dpi).");
			});
		}

		#endregion
		#region JOBS

		/// <summary>
		/// Loads an image file through the "File" sensor; it arrives as an acquired image.
		/// </summary>
		internal void LoadImage(string fileName)
		{
			int result = CallWithString(fileName, name => Module.GrCapLoadImageFromFile((sbyte*)name, GR_DEFAULT_RES));
			if (result < GR_OK)
			{
				this.Log("Error loading image " + fileName + ": " + result);
			}
		}

		#endregion
		#region HELPERS

		/// <summary>
		/// Shows the current image in the picture box.
		/// </summary>
		private void PrintImage()
		{
			HWND__* hWnd = (HWND__*)this.pictureImage.Handle;
			HDC__* hDC = Module.GetDC(hWnd);
			HBITMAP__* hBitmap = null;
			fixed (byte* raw = this.rawImage)
			{
				Module.GrCapRawImageToHandle(raw, (uint)this.imageWidth, (uint)this.imageHeight, hDC, &hBitmap);
			}
			Module.ReleaseDC(hWnd, hDC);
			this.SetPicture(hBitmap);
		}

		/// <summary>
		/// Puts a bitmap made by the library in the picture box in place of the one shown.
		/// </summary>
		private void SetPicture(HBITMAP__* hBitmap)
		{
			Image previous = this.pictureImage.Image;
			this.pictureImage.Image = Image.FromHbitmap((IntPtr)hBitmap);
			if (previous != null)
			{
				previous.Dispose();
			}
		}

		/// <summary>
		/// Runs the action on the UI thread, without waiting for it: callbacks can come on the
		/// library's own thread, which must not block.
		/// </summary>
		private void Post(MethodInvoker action)
		{
			this.BeginInvoke(action);
		}

		/// <summary>
		/// Adds a line to the log and scrolls to it.
		/// </summary>
		private void Log(string text)
		{
			this.listLog.Items.Add(text);
			this.listLog.TopIndex = this.listLog.Items.Count - 1;
		}

		/// <summary>
		/// Hands the text to native code as a zero-terminated string and returns the call's result.
		/// </summary>
		private static int CallWithString(string text, Func<IntPtr, int> call)
		{
			IntPtr native = Marshal.StringToHGlobalAnsi(text);
			try
			{
				return call(native);
			}
			finally
			{
				Marshal.FreeHGlobal(native);
			}
		}

		#endregion
	}
}
