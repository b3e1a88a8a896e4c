using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

namespace eMotionEDFViewer
{
    public partial class MmGridCalibration : Form
    {
        // Measured size of the rectangle in mm
        private float measuredHeight;
        private float measuredWidth;

        // Calibration factors in mm per pixel
        private float pixelHeight;
        private float pixelWidth;

        private string tempString;

        private bool errorFound;
        System.Resources.ResourceManager m_ResourceManager;


        /// <summary>
        /// The constructor of the calibration sheet.
        /// </summary>
        public MmGridCalibration(System.Resources.ResourceManager aResourceManager, Single oldPixelHeight, Single oldPixelWidth)
        {
            this.InitializeComponent();

            // Set the initial values to the domain controls
            m_ResourceManager = aResourceManager;

            // Cancel leaves these untouched, so the properties then return the values passed in.
            this.pixelHeight = oldPixelHeight;
            this.pixelWidth = oldPixelWidth;

            // Convert the stored factors back to millimetres so the boxes show the size the old
            // calibration implies. For a 760 px wide rectangle at 0.25 mm per pixel, the width box
            // shows 190.00.
            this.measuredHeight = oldPixelHeight * this.pictureBoxRectangle.Height;
            this.measuredWidth = oldPixelWidth * this.pictureBoxRectangle.Width;

            this.tempString = "";
            this.errorFound = false;

            // Set the domains
            this.domainUpDownHeight.Text = string.Format("{0:0.00}", this.measuredHeight);
            // The format uses the current culture, so the text can carry a comma as decimal mark;
            // the OK handler turns it back into a dot.
            this.domainUpDownWidth.Text = string.Format("{0:0.00}", this.measuredWidth);

            UpdateUITexts();
        }

        private void UpdateUITexts()
        {
            this.Text = m_ResourceManager.GetString("TITLE_MM_CALIBRATION");

            labelHeight.Text = m_ResourceManager.GetString("LABEL_HEIGHT_MM");
            labelWidth.Text = m_ResourceManager.GetString("LABEL_WIDTH_MM");
            buttonCancel.Text = m_ResourceManager.GetString("BUTTON_CANCEL");
            buttonOK.Text = m_ResourceManager.GetString("BUTTON_OK");

        }

        /// <summary>
        /// The pixel height in mm.
        /// </summary>
        public float PixelHeight
        {
            get
            {
                return this.pixelHeight;
            }
        }

        /// <summary>
        /// The pixel width in mm.
        /// </summary>
        public float PixelWidth
        {
            get
            {
                return this.pixelWidth;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.errorFound = false;

            // Get the height
            try
            {
                this.tempString = this.domainUpDownHeight.Text.Trim();
                // With the comma replaced and the invariant culture used, "12,5" and "12.5" both
                // read as 12.5.
                this.tempString = this.tempString.Replace(',', '.'); // to allow comma
                this.measuredHeight = float.Parse(this.tempString, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            catch
            {
                MessageBox.Show("Error in entered height.");
                this.errorFound = true;
            }


            // Get the width
            try
            {
                this.tempString = this.domainUpDownWidth.Text.Trim();
                this.tempString = this.tempString.Replace(',', '.'); // to allow comma

                this.measuredWidth = float.Parse(this.tempString, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            catch
            {
                MessageBox.Show("Error in entered width.");
                this.errorFound = true;
            }

            // Calculate the pixel height in mm
            this.pixelHeight = this.measuredHeight / this.pictureBoxRectangle.Height;
            // Example: 190 mm measured over 760 px gives 0.25 mm per pixel.
            this.pixelWidth = this.measuredWidth / this.pictureBoxRectangle.Width;

            if (this.errorFound == false)
            {
                this.Close();
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Limits the input of full numbers and fix numbers
        /// <summary>
        /// Input limiter.
        /// Only allows digits, control keys and decimal separators.
        /// </summary>
        private void domainUpDownHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow natural KeyInput
            if (!Char.IsNumber(e.KeyChar) && !Char.IsControl(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
            {
                // Marking the key handled drops the character from the box.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Input limiter.
        /// Only allows digits, control keys and decimal separators.
        /// </summary>
        private void domainUpDownWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow natural KeyInput
            if (!Char.IsNumber(e.KeyChar) && !Char.IsControl(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
