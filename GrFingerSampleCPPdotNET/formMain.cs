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
		private const int GR_MATCH = 1;
		private const int GR_PLUG = 21;
		private const int GR_FINGER_DOWN = 11;
		private const int GR_DEFAULT_RES = 500;
		private const int GR_DEFAULT_CONTEXT = 0;
		private const int GR_BMP = 0;
		private const int GR_JPEG = 1;
		private const int GR_PNG = 2;

		#endregion
		#region FIELDS

		internal PictureBox pictureImage;
		internal ListBox listLog;
		private Button buttonLoad;
		private Button buttonExtract;
		private Button buttonEnroll;
		private Button buttonIdentify;
		private Button buttonVerify;
		internal TextBox textId;
		private Button buttonSave;
		private Button buttonOptions;
		private Button buttonVersion;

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

		/// <summary>
		/// The template of the current image, made by Module.InitializeTemplate and freed at close.
		/// </summary>
		private TTemplate* template;

		/// <summary>
		/// The templates enrolled in this session; a template's ID is its place in the list, from 1.
		/// </summary>
		private List<IntPtr> enrolled = new List<IntPtr>();

		/// <summary>
		/// The display colours: minutiae, segments and inclinations, each unmatched then matched.
		/// </summary>
		private Color[] colors = { Color.Red, Color.Lime, Color.Blue, Color.Cyan, Color.Orange, Color.Magenta };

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
			this.template = Module.InitializeTemplate((TTemplate*)Module.@new((uint)sizeof(TTemplate)));
		}

		private void InitializeComponent()
		{
			this.pictureImage = new PictureBox();
			this.listLog = new ListBox();
			this.buttonLoad = new Button();
			this.buttonExtract = new Button();
			this.buttonEnroll = new Button();
			this.buttonIdentify = new Button();
			this.buttonVerify = new Button();
			this.textId = new TextBox();
			this.buttonSave = new Button();
			this.buttonOptions = new Button();
			this.buttonVersion = new Button();

			this.pictureImage.BorderStyle = BorderStyle.FixedSingle;
			this.pictureImage.Location = new Point(10, 10);
			this.pictureImage.Size = new Size(280, 360);
			this.pictureImage.SizeMode = PictureBoxSizeMode.Zoom;

			this.listLog.Location = new Point(10, 380);
			this.listLog.Size = new Size(430, 160);
			this.listLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			this.PlaceButton(this.buttonLoad, "Load image", 0, new EventHandler(this.buttonLoad_Click));
			this.PlaceButton(this.buttonExtract, "Extract", 1, (sender, e) => this.Extract());
			this.PlaceButton(this.buttonEnroll, "Enroll", 2, (sender, e) => this.Enroll());
			this.PlaceButton(this.buttonIdentify, "Identify", 3, (sender, e) => this.Identify());
			this.PlaceButton(this.buttonVerify, "Verify ID:", 4, (sender, e) => this.Verify());
			this.buttonVerify.Width = 80;
			this.textId.Location = new Point(385, 12 + 4 * 32);
			this.textId.Width = 55;
			this.PlaceButton(this.buttonSave, "Save image", 5, new EventHandler(this.buttonSave_Click));
			this.PlaceButton(this.buttonOptions, "Options", 6, new EventHandler(this.buttonOptions_Click));
			this.PlaceButton(this.buttonVersion, "Version", 7, new EventHandler(this.buttonVersion_Click));

			this.ClientSize = new Size(450, 550);
			this.Controls.AddRange(new Control[] { this.pictureImage, this.listLog, this.textId });
			this.Text = "GrFinger Sample";
			this.Load += new EventHandler(this.formMain_Load);
			this.FormClosed += new FormClosedEventHandler(this.formMain_FormClosed);
		}

		/// <summary>
		/// Puts a job's button in the column beside the image, in the given row.
		/// </summary>
		private void PlaceButton(Button button, string text, int row, EventHandler click)
		{
			button.Location = new Point(300, 10 + row * 32);
			button.Size = new Size(140, 26);
			button.Text = text;
			button.Click += click;
			this.Controls.Add(button);
		}

		#region FORM EVENTS

		private void formMain_Load(object sender, EventArgs e)
		{
			this.Log("GrInitialize: " + Module.GrInitialize());
			this.Log("GrCapInitialize: " + Module.GrCapInitialize(this.statusCallBack));
			this.SetColors(this.colors);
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
			Module.ReleaseTemplate(this.template, 1);
			foreach (IntPtr enrolledTemplate in this.enrolled)
			{
				Module.ReleaseTemplate((TTemplate*)enrolledTemplate, 1);
			}
			this.enrolled.Clear();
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

		private void buttonSave_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Bitmap|*.bmp|JPEG|*.jpg|PNG|*.png";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.SaveImage(dialog.FileName);
				}
			}
		}

		/// <summary>
		/// Shows the thresholds, rotation tolerances and colours in the options dialog, and applies
		/// them when it is closed with OK.
		/// </summary>
		private void buttonOptions_Click(object sender, EventArgs e)
		{
			int identifyThreshold, identifyRotation, verifyThreshold, verifyRotation;
			Module.GrGetIdentifyParameters(&identifyThreshold, &identifyRotation, GR_DEFAULT_CONTEXT);
			Module.GrGetVerifyParameters(&verifyThreshold, &verifyRotation, GR_DEFAULT_CONTEXT);
			using (formOptions dialog = new formOptions(identifyThreshold, identifyRotation, verifyThreshold, verifyRotation, this.colors))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.SetOptions(dialog.IdentifyThreshold, dialog.IdentifyRotation, dialog.VerifyThreshold, dialog.VerifyRotation, dialog.Colors);
				}
			}
		}

		private void buttonVersion_Click(object sender, EventArgs e)
		{
			byte major, minor;
			Module.GrGetGrFingerVersion(&major, &minor);
			this.Log("GrFinger version " + major + "." + minor + ".");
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
				this.PrintImage(false);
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

		/// <summary>
		/// Extracts the current image's template and shows its features.
		/// </summary>
		internal void Extract()
		{
			if (this.ExtractTemplate())
			{
				this.PrintImage(true);
			}
		}

		/// <summary>
		/// Extracts the current image's template and keeps a copy of it under the next ID.
		/// </summary>
		internal void Enroll()
		{
			if (!this.ExtractTemplate())
			{
				return;
			}
			TTemplate* copy = Module.InitializeTemplate((TTemplate*)Module.@new((uint)sizeof(TTemplate)));
			Module.memcpy(copy->tpt, this.template->tpt, (uint)this.template->size);
			copy->size = this.template->size;
			this.enrolled.Add((IntPtr)copy);
			this.PrintImage(true);
			this.Log("Fingerprint enrolled with ID " + this.enrolled.Count + ".");
		}

		/// <summary>
		/// Looks for the current image's fingerprint among the enrolled ones; the first that
		/// matches is the one found.
		/// </summary>
		internal void Identify()
		{
			if (!this.ExtractTemplate())
			{
				return;
			}
			Module.GrIdentifyPrepare(this.template->tpt, GR_DEFAULT_CONTEXT);
			for (int i = 0; i < this.enrolled.Count; i++)
			{
				int score = 0;
				if (Module.GrIdentify(((TTemplate*)this.enrolled[i])->tpt, &score, GR_DEFAULT_CONTEXT) == GR_MATCH)
				{
					this.PrintImage(true);
					this.Log("Fingerprint identified as ID " + (i + 1) + ", score " + score + ".");
					return;
				}
			}
			this.PrintImage(true);
			this.Log("Fingerprint not found.");
		}

		/// <summary>
		/// Compares the current image's fingerprint with the one enrolled under the ID typed in.
		/// </summary>
		internal void Verify()
		{
			int id;
			if (this.textId.Text.Trim().Length == 0)
			{
				this.Log("Enter the ID to verify.");
				return;
			}
			if (!int.TryParse(this.textId.Text, out id) || id < 1 || id > this.enrolled.Count)
			{
				this.Log("Unknown ID " + this.textId.Text + ".");
				return;
			}
			if (!this.ExtractTemplate())
			{
				return;
			}
			int score = 0;
			int result = Module.GrVerify(this.template->tpt, ((TTemplate*)this.enrolled[id - 1])->tpt, &score, GR_DEFAULT_CONTEXT);
			this.PrintImage(true);
			this.Log("Fingerprint " + (result == GR_MATCH ? "matched" : "did not match") + " ID " + id + ", score " + score + ".");
		}

		/// <summary>
		/// Saves the current image; the file's extension chooses the format, BMP by default.
		/// </summary>
		internal void SaveImage(string fileName)
		{
			if (!this.HasImage())
			{
				return;
			}
			string extension = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
			int format = extension == ".jpg" || extension == ".jpeg" ? GR_JPEG : extension == ".png" ? GR_PNG : GR_BMP;
			int result = CallWithString(fileName, name =>
			{
				fixed (byte* raw = this.rawImage)
				{
					return Module.GrCapSaveRawImageToFile(raw, (uint)this.imageWidth, (uint)this.imageHeight, (sbyte*)name, format);
				}
			});
			this.Log(result < GR_OK ? "Error saving image " + fileName + ": " + result : "Image saved to " + fileName + ".");
		}

		/// <summary>
		/// Applies the options; a value that the library refuses is logged and the old ones stay.
		/// </summary>
		internal void SetOptions(int identifyThreshold, int identifyRotation, int verifyThreshold, int verifyRotation, Color[] colors)
		{
			int result = Module.GrSetIdentifyParameters(identifyThreshold, identifyRotation, GR_DEFAULT_CONTEXT);
			if (result < GR_OK)
			{
				this.Log("Identify parameters refused: " + result);
			}
			result = Module.GrSetVerifyParameters(verifyThreshold, verifyRotation, GR_DEFAULT_CONTEXT);
			if (result < GR_OK)
			{
				this.Log("Verify parameters refused: " + result);
			}
			this.SetColors(colors);
		}

		#endregion
		#region HELPERS

		/// <summary>
		/// Extracts the current image's template into this.template; false, logged, when there is
		/// no image or the extraction fails.
		/// </summary>
		private bool ExtractTemplate()
		{
			if (!this.HasImage())
			{
				return false;
			}
			int result;
			fixed (byte* raw = this.rawImage)
			{
				result = Module.GrExtract(raw, this.imageWidth, this.imageHeight, this.imageRes, this.template->tpt, &this.template->size, GR_DEFAULT_CONTEXT);
			}
			this.Log(result < GR_OK ? "Error extracting template: " + result : "Template extracted, quality " + result + ".");
			return result >= GR_OK;
		}

		private bool HasImage()
		{
			if (this.rawImage == null)
			{
				this.Log("No image: load or capture one first.");
			}
			return this.rawImage != null;
		}

		private void SetColors(Color[] colors)
		{
			int result = Module.GrSetBiometricDisplayColors(ColorTranslator.ToWin32(colors[0]), ColorTranslator.ToWin32(colors[1]), ColorTranslator.ToWin32(colors[2]), ColorTranslator.ToWin32(colors[3]), ColorTranslator.ToWin32(colors[4]), ColorTranslator.ToWin32(colors[5]));
			if (result < GR_OK)
			{
				this.Log("Display colours refused: " + result);
				return;
			}
			this.colors = colors;
		}

		/// <summary>
		/// Shows the current image in the picture box; with biometric, with the features of the
		/// current template drawn on it.
		/// </summary>
		private void PrintImage(bool biometric)
		{
			HWND__* hWnd = (HWND__*)this.pictureImage.Handle;
			HDC__* hDC = Module.GetDC(hWnd);
			HBITMAP__* hBitmap = null;
			fixed (byte* raw = this.rawImage)
			{
				if (biometric)
				{
					Module.GrBiometricDisplay(this.template->tpt, raw, this.imageWidth, this.imageHeight, this.imageRes, hDC, &hBitmap, GR_DEFAULT_CONTEXT);
				}
				else
				{
					Module.GrCapRawImageToHandle(raw, (uint)this.imageWidth, (uint)this.imageHeight, hDC, &hBitmap);
				}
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
