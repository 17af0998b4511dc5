/*
 * Holds the state of one touch contact: its id, the WPF TouchDevice, and the last position,
 * timestamp and pressed flag, whose setters are internal to the assembly. bVMF and VVMh take and
 * release WPF capture of the device for a canvas's input element.
 */
using System;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    public class   oVMn
    {
        private readonly int id;
        private TouchDevice touchDevice;
        private PointD position;
        private DateTime timestamp;
        private bool pressed;

        internal oVMn(int id, [Fxfb] TouchDevice touchDevice)
        {
            this.id = id;
            this.touchDevice = touchDevice;
        }

        [Fxfb]
        public TouchDevice zVMu
        {
            get
            {
                return touchDevice;
            }
            set
            {
                touchDevice = value;
            }
        }

        public int kVMz()
        {
            return id;
        }

        /// <summary>
        /// True only for id 0; the touch handler gives a gesture tracker only to that device.
        /// </summary>
        public bool hVBP()
        {
            return id == 0;
        }

        public PointD tVBc()
        {
            return position;
        }

        internal void PVBw(PointD value)
        {
            position = value;
        }

        public DateTime pVB3()
        {
            return timestamp;
        }

        internal void GVBV(DateTime value)
        {
            timestamp = value;
        }

        public bool wVBS()
        {
            return pressed;
        }

        internal void YVB0(bool value)
        {
            pressed = value;
        }

        internal void bVMF(CanvasControl canvas)
        {
            hVSN inputElement = canvas.SxI3();
            // Capture is taken in SubTree mode and skipped if the element already holds it.
            if (touchDevice.Captured != inputElement)
            {
                touchDevice.Capture(inputElement, CaptureMode.SubTree);
            }
        }

        internal void VVMh(CanvasControl canvas)
        {
            hVSN inputElement = canvas.SxI3();
            // Releases capture only when the canvas's element holds it, leaving capture held by
            // any other element untouched.
            if (touchDevice.Captured == inputElement)
            {
                touchDevice.Capture(null);
            }
        }
    }
}
