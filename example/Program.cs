using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using eMotionEDFViewer;

namespace Example
{
    /// <summary>
    /// Opens the calibration sheet the way its host program does and prints the factors it returns.
    /// Arguments: the old factors in mm per pixel, height then width (invariant culture).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ResourceManager resources = new ResourceManager("eMotionEDFViewer.Strings", typeof(MmGridCalibration).Assembly);
            float oldPixelHeight = float.Parse(args[0], CultureInfo.InvariantCulture);
            float oldPixelWidth = float.Parse(args[1], CultureInfo.InvariantCulture);

            using (MmGridCalibration calibration = new MmGridCalibration(resources, oldPixelHeight, oldPixelWidth))
            {
                calibration.ShowDialog();
                Console.WriteLine("PixelHeight: " + calibration.PixelHeight.ToString(CultureInfo.InvariantCulture));
                Console.WriteLine("PixelWidth: " + calibration.PixelWidth.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
