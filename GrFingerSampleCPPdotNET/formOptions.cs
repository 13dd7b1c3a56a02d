/*
 * Builds a fixed-size options dialog in code: four number boxes fill rows 0 to 3 and six colour
 * buttons fill rows 4 to 9, each row 30 pixels below the last. OK and Cancel close the dialog
 * through their DialogResult. After the dialog closes, the caller reads the choices back through
 * the read-only properties. Each colour is kept only in its button's BackColor, so Colors rebuilds
 * the array from the buttons in the order the constructor received it.
 */
namespace GrFingerSampleCPPdotNET
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The options dialog: identify and verify thresholds and rotation tolerances, and the six
	/// display colours. The library checks the values when the main window applies them.
	/// </summary>
	public class formOptions : Form
	{
		#region FIELDS

		private NumericUpDown numericIdentifyThreshold;
		private NumericUpDown numericIdentifyRotation;
		private NumericUpDown numericVerifyThreshold;
		private NumericUpDown numericVerifyRotation;
		/// <summary>
		/// One button per colour name, in the same order as the colors argument.
		/// </summary>
		private Button[] buttonColors;

		#endregion

		/// <summary>
		/// Makes the dialog showing the given values.
		/// </summary>
		public formOptions(int identifyThreshold, int identifyRotation, int verifyThreshold, int verifyRotation, Color[] colors)
		{
			// The six names set how many colours are read, so colors needs at least six entries or
			// colors[i] throws IndexOutOfRangeException.
			string[] colorNames = { "Minutiae", "Minutiae matched", "Segments", "Segments matched", "Inclination", "Inclination matched" };
			this.numericIdentifyThreshold = this.AddNumber("Identify threshold", 0, identifyThreshold);
			this.numericIdentifyRotation = this.AddNumber("Identify rotation tolerance", 1, identifyRotation);
			this.numericVerifyThreshold = this.AddNumber("Verify threshold", 2, verifyThreshold);
			this.numericVerifyRotation = this.AddNumber("Verify rotation tolerance", 3, verifyRotation);
			this.buttonColors = new Button[colorNames.Length];
			for (int i = 0; i < colorNames.Length; i++)
			{
				this.AddLabel(colorNames[i], 4 + i);
				this.buttonColors[i] = new Button();
				// Row 4 + i puts the colour rows under the number rows: i = 0 gives y = 130 and i
				// = 5 gives y = 280, above OK and Cancel at y = 315.
				this.buttonColors[i].Location = new Point(190, 10 + (4 + i) * 30);
				this.buttonColors[i].Size = new Size(80, 24);
				this.buttonColors[i].BackColor = colors[i];
				this.buttonColors[i].Click += new EventHandler(this.buttonColor_Click);
				this.Controls.Add(this.buttonColors[i]);
			}

			Button buttonOk = new Button();
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(110, 315);
			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(195, 315);
			this.Controls.AddRange(new Control[] { buttonOk, buttonCancel });
			// Enter closes the dialog as OK and Escape closes it as Cancel.
			this.AcceptButton = buttonOk;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(285, 350);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Text = "Options";
		}

		#region PROPERTIES

		public int IdentifyThreshold
		{
			// Value is a decimal; DecimalPlaces stays at its default of zero, so the box holds
			// whole numbers and the cast keeps them.
			get { return (int)this.numericIdentifyThreshold.Value; }
		}

		public int IdentifyRotation
		{
			get { return (int)this.numericIdentifyRotation.Value; }
		}

		public int VerifyThreshold
		{
			get { return (int)this.numericVerifyThreshold.Value; }
		}

		public int VerifyRotation
		{
			get { return (int)this.numericVerifyRotation.Value; }
		}

		/// <summary>
		/// The colours, in the order that GrSetBiometricDisplayColors takes them.
		/// </summary>
		public Color[] Colors
		{
			// Builds a new array on every read from the buttons' current BackColor.
			get { return Array.ConvertAll(this.buttonColors, button => button.BackColor); }
		}

		#endregion

		private void AddLabel(string text, int row)
		{
			Label label = new Label();
			label.Text = text;
			// The label's y of 14 + row * 30 sits 4 pixels below its box at 10 + row * 30, which
			// lines the text up with the box.
			label.Location = new Point(10, 14 + row * 30);
			label.AutoSize = true;
			this.Controls.Add(label);
		}

		/// <summary>
		/// A labelled number box; its wide range leaves the checking to the library.
		/// </summary>
		private NumericUpDown AddNumber(string text, int row, int value)
		{
			this.AddLabel(text, row);
			NumericUpDown numeric = new NumericUpDown();
			numeric.Location = new Point(190, 10 + row * 30);
			numeric.Size = new Size(80, 24);
			numeric.Minimum = -1000;
			numeric.Maximum = 1000;
			// Minimum and Maximum are set first, so a starting value between -1000 and 1000 is
			// accepted; a value outside that range makes Value throw ArgumentOutOfRangeException.
			numeric.Value = value;
			this.Controls.Add(numeric);
			return numeric;
		}

		private void buttonColor_Click(object sender, EventArgs e)
		{
			// Only the colour buttons subscribe to this handler, so the cast holds.
			Button button = (Button)sender;
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = button.BackColor;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// Only OK changes the colour; cancelling the picker leaves the button as it
					// was.
					button.BackColor = dialog.Color;
				}
			}
		}
	}
}
