using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GrFingerSampleCPPdotNET;
using Xunit;

// The native stand-in keeps one state for the process, so one window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	/// <summary>
	/// The program's main window, shown as wWinMain shows it, on images made here.
	/// </summary>
	public class FormTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "security-tests-" + Guid.NewGuid().ToString("N"));
		private formMain form;

		public FormTests()
		{
			Directory.CreateDirectory(this.folder);
		}

		public void Dispose()
		{
			if (this.form != null)
			{
				this.form.Close();
				this.form.Dispose();
			}
			Environment.SetEnvironmentVariable("GRFINGER_SENSOR_DIR", null);
			Directory.Delete(this.folder, true);
		}

		[Fact]
		public void StartLogsFileSensorAndLoadedImagesAreShown()
		{
			this.Open();
			this.WaitForLog("Sensor: File. Event: Plugged.");

			this.form.LoadImage(this.MakeImage("small.png", 40, 30));
			this.WaitForLog("Sensor: File. Event: Image captured (40x30, 500 dpi).");
			Assert.Equal(new Size(40, 30), this.form.pictureImage.Image.Size);

			string text = Path.Combine(this.folder, "text.png");
			File.WriteAllText(text, "not an image");
			this.form.LoadImage(text);
			this.WaitForLog("Error loading image " + text + ": -4");
		}

		[Fact]
		public void FileInSensorFolderIsAFinger()
		{
			string sensor = Path.Combine(this.folder, "reader");
			Directory.CreateDirectory(sensor);
			Environment.SetEnvironmentVariable("GRFINGER_SENSOR_DIR", sensor);
			this.Open();
			this.WaitForLog("Sensor: Reader. Event: Plugged.");

			File.Move(this.MakeImage("finger.png", 24, 20), Path.Combine(sensor, "finger.png"));
			this.WaitForLog("Sensor: Reader. Event: Finger up.");

			string[] log = this.Log();
			int down = Array.IndexOf(log, "Sensor: Reader. Event: Finger down.");
			Assert.True(down > 0);
			Assert.Equal("Sensor: Reader. Event: Image captured (24x20, 500 dpi).", log[down + 1]);
			Assert.Equal("Sensor: Reader. Event: Finger up.", log[down + 2]);
			Assert.Empty(Directory.GetFiles(sensor));
		}

		private void Open()
		{
			this.form = new formMain();
			this.form.Show();
		}

		private string[] Log()
		{
			return this.form.listLog.Items.Cast<string>().ToArray();
		}

		/// <summary>
		/// Runs the window's message loop until the line is logged, for ten seconds at most.
		/// </summary>
		private void WaitForLog(string line)
		{
			DateTime deadline = DateTime.Now.AddSeconds(10);
			while (!this.Log().Contains(line) && DateTime.Now < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.Contains(line, this.Log());
		}

		/// <summary>
		/// A grey image with a dark bar, saved as PNG.
		/// </summary>
		private string MakeImage(string name, int width, int height)
		{
			string path = Path.Combine(this.folder, name);
			using (Bitmap bitmap = new Bitmap(width, height))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				graphics.FillRectangle(Brushes.Black, width / 4, height / 4, width / 2, height / 3);
				bitmap.Save(path, ImageFormat.Png);
			}
			return path;
		}
	}
}
