/*
 * Drives the real formMain window from xUnit tests: each test gets its own temporary folder, opens
 * the window with Show and calls its public methods. It then checks the lines the window writes to
 * listLog. Loaded or captured images are logged only after window messages run, so WaitUntil pumps
 * the message loop until the expected line appears or ten seconds pass. MakeImage draws seeded
 * black rectangles on white, so a given seed always yields the same picture. Dispose closes the
 * window, clears the sensor-folder variable and deletes the folder.
 */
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
		/// <summary>
		/// The GUID makes the folder unique for each test, because xUnit creates a new instance per
		/// test.
		/// </summary>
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
			// Environment variables are process-wide, so clearing this one keeps one test's sensor
			// folder from reaching later tests.
			Environment.SetEnvironmentVariable("GRFINGER_SENSOR_DIR", null);
			// The recursive delete also removes the sensor subfolder and any saved images.
			Directory.Delete(this.folder, true);
		}

		[Fact]
		public void StartLogsFileSensorAndLoadedImagesAreShown()
		{
			this.Open();
			this.WaitForLog("Sensor: File. Event: Plugged.");

			this.form.LoadImage(this.MakeImage("small.png", 40, 30, 1, 0));
			this.WaitForLog("Sensor: File. Event: Image captured (40x30, 500 dpi).");
			Assert.Equal(new Size(40, 30), this.form.pictureImage.Image.Size);

			string text = Path.Combine(this.folder, "text.png");
			// A file with a .png name holding only text: the test expects the load to fail and the
			// window to log the returned code, -4.
			File.WriteAllText(text, "not an image");
			this.form.LoadImage(text);
			this.WaitForLog("Error loading image " + text + ": -4");
		}

		[Fact]
		public void FileInSensorFolderIsAFinger()
		{
			string sensor = Path.Combine(this.folder, "reader");
			Directory.CreateDirectory(sensor);
			// Set before Open so the window sees the folder when it starts; the test then expects
			// the sensor to be logged as Reader.
			Environment.SetEnvironmentVariable("GRFINGER_SENSOR_DIR", sensor);
			this.Open();
			this.WaitForLog("Sensor: Reader. Event: Plugged.");

			// The image is written elsewhere and then moved in, so it arrives in the sensor folder
			// complete rather than part-written.
			File.Move(this.MakeImage("finger.png", 24, 20, 1, 0), Path.Combine(sensor, "finger.png"));
			this.WaitForLog("Sensor: Reader. Event: Finger up.");

			string[] log = this.Log();
			int down = Array.IndexOf(log, "Sensor: Reader. Event: Finger down.");
			// Requiring down > 0 means at least one line, such as Plugged, came before Finger
			// down.
			Assert.True(down > 0);
			Assert.Equal("Sensor: Reader. Event: Image captured (24x20, 500 dpi).", log[down + 1]);
			Assert.Equal("Sensor: Reader. Event: Finger up.", log[down + 2]);
			// The test expects the captured file to be removed from the sensor folder.
			Assert.Empty(Directory.GetFiles(sensor));
		}

		[Fact]
		public void EnrolledPrintsAreIdentifiedAndVerified()
		{
			// Seeds 1 and 2 draw different prints; the asserts expect IDs to follow enrolment
			// order, 1 then 2.
			string first = this.MakeImage("first.png", 160, 160, 12, 1);
			string second = this.MakeImage("second.png", 160, 160, 12, 2);
			this.Open();
			this.Load(first);
			this.form.Enroll();
			this.Load(second);
			this.form.Enroll();
			Assert.Equal("Fingerprint enrolled with ID 2.", this.Log().Last());

			this.Load(first);
			this.form.Identify();
			Assert.Equal("Fingerprint identified as ID 1, score 100.", this.Log().Last());
			this.Load(second);
			this.form.Identify();
			Assert.Equal("Fingerprint identified as ID 2, score 100.", this.Log().Last());
			// Seed 3 was never enrolled, so identification is expected to find nothing.
			this.Load(this.MakeImage("third.png", 160, 160, 12, 3));
			this.form.Identify();
			Assert.Equal("Fingerprint not found.", this.Log().Last());

			this.Load(first);
			this.form.textId.Text = "1";
			this.form.Verify();
			Assert.Equal("Fingerprint matched ID 1, score 100.", this.Log().Last());
			this.form.textId.Text = "2";
			this.form.Verify();
			Assert.StartsWith("Fingerprint did not match ID 2, score ", this.Log().Last());
			// An empty ID and an ID that was never enrolled each get their own message instead of
			// a score.
			this.form.textId.Text = "";
			this.form.Verify();
			Assert.Equal("Enter the ID to verify.", this.Log().Last());
			this.form.textId.Text = "3";
			this.form.Verify();
			Assert.Equal("Unknown ID 3.", this.Log().Last());
		}

		[Fact]
		public void ExtractNeedsAnImageWithFeatures()
		{
			this.Open();
			// Called before any image exists, so the no-image message is expected.
			this.form.Extract();
			Assert.Equal("No image: load or capture one first.", this.Log().Last());
			// Zero rectangles give a plain white image, which the test expects extraction to
			// reject with -3.
			this.Load(this.MakeImage("blank.png", 64, 64, 0, 0));
			this.form.Extract();
			Assert.Equal("Error extracting template: -3", this.Log().Last());
		}

		/// <summary>
		/// unsafe lets the test pass the addresses of the locals to the Module getters.
		/// </summary>
		[Fact]
		public unsafe void OptionsChangeParametersAndRefusedOnesStay()
		{
			Color[] colors = { Color.Black, Color.White, Color.Red, Color.Green, Color.Blue, Color.Yellow };
			int threshold, rotation;
			this.Open();
			this.form.SetOptions(55, 20, 65, 25, colors);
			Module.GrGetIdentifyParameters(&threshold, &rotation, 0);
			Assert.Equal(new[] { 55, 20 }, new[] { threshold, rotation });
			Module.GrGetVerifyParameters(&threshold, &rotation, 0);
			Assert.Equal(new[] { 65, 25 }, new[] { threshold, rotation });

			// Threshold 0 and rotation 181 are expected to be refused; the identify pair is
			// refused as a whole even though its rotation of 20 was accepted before, so both
			// earlier pairs stay.
			this.form.SetOptions(0, 20, 65, 181, colors);
			// Takes the last two log lines, the identify refusal and then the verify refusal.
			Assert.Equal(new[] { "Identify parameters refused: -2", "Verify parameters refused: -2" }, this.Log().Skip(this.Log().Length - 2));
			Module.GrGetIdentifyParameters(&threshold, &rotation, 0);
			Assert.Equal(new[] { 55, 20 }, new[] { threshold, rotation });
			Module.GrGetVerifyParameters(&threshold, &rotation, 0);
			Assert.Equal(new[] { 65, 25 }, new[] { threshold, rotation });
		}

		[Fact]
		public void SavedImageLoadsBackAtItsSize()
		{
			string saved = Path.Combine(this.folder, "saved.bmp");
			this.Open();
			// Saving with no image logs the same message as Extract does.
			this.form.SaveImage(saved);
			Assert.Equal("No image: load or capture one first.", this.Log().Last());
			this.Load(this.MakeImage("original.png", 50, 40, 3, 4));
			this.form.SaveImage(saved);
			Assert.Equal("Image saved to " + saved + ".", this.Log().Last());
			// Loading the saved BMP back checks that it kept the 50x40 size.
			this.Load(saved);
			Assert.Equal(new Size(50, 40), this.form.pictureImage.Image.Size);
		}

		/// <summary>
		/// Loads the image through the window and waits until it is shown.
		/// </summary>
		private void Load(string path)
		{
			// Counts before loading, because loading the same file again logs an identical line
			// that must not end the wait early.
			int shown = this.ImagesShown();
			this.form.LoadImage(path);
			this.WaitUntil(() => this.ImagesShown() > shown);
		}

		private int ImagesShown()
		{
			// Counts only File sensor lines, which the first test shows is how LoadImage reports
			// an image.
			return this.Log().Count(line => line.StartsWith("Sensor: File. Event: Image captured"));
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
		/// Runs the window's message loop until the line is logged.
		/// </summary>
		private void WaitForLog(string line)
		{
			this.WaitUntil(() => this.Log().Contains(line));
			// WaitUntil gives up silently after ten seconds; this assert turns a timeout into a
			// test failure.
			Assert.Contains(line, this.Log());
		}

		/// <summary>
		/// Runs the window's message loop until the condition holds, for ten seconds at most.
		/// </summary>
		private void WaitUntil(Func<bool> condition)
		{
			DateTime deadline = DateTime.Now.AddSeconds(10);
			// The condition is checked before pumping, so a condition that already holds returns
			// at once; the short Sleep keeps the loop from spinning.
			while (!condition() && DateTime.Now < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// A white image with black rectangles placed by the seed, saved as PNG: one "print".
		/// </summary>
		private string MakeImage(string name, int width, int height, int rectangles, int seed)
		{
			string path = Path.Combine(this.folder, name);
			Random random = new Random(seed);
			using (Bitmap bitmap = new Bitmap(width, height))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				for (int i = 0; i < rectangles; i++)
				{
					// Positions fall in the first seven eighths of each side, for example 0 to 139
					// on a 160-pixel side, and sizes are 8 to 29 pixels; rectangles running past
					// an edge are clipped.
					graphics.FillRectangle(Brushes.Black, random.Next(width * 7 / 8), random.Next(height * 7 / 8), random.Next(8, 30), random.Next(8, 30));
				}
				bitmap.Save(path, ImageFormat.Png);
			}
			return path;
		}
	}
}
