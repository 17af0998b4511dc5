namespace zxGs {
    /// <summary>
    /// Utility class for capturing and releasing input on a CanvasControl.
    /// </summary>
    internal sealed class rVKy {
        
        private ex9E inputContext;
        
        private bool mouseCaptured;
        
        private bool keyboardCaptured;
        
        private bool touchCaptured;
        
        [System.Runtime.CompilerServices.SpecialName]
        internal ex9E a() {
            return this.inputContext;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal void a(ex9E context) {
            this.inputContext = context;
        }
        
        /// <summary>
        /// Gets the canvas to work with.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal zaldaNia.Controls.CanvasControl b() {
            if ((this.a() == null)) {
                return null;
            }
            // Null while no context is set, so every capture and release method becomes a no-op in
            // that case.
            return this.a().Q0Zo;
        }
        
        /// <summary>
        /// Determine whether this instance is valid.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool c() {
            return (this.a() != null);
        }
        
        /// <summary>
        /// Capture all of the keyboard input to improve user experience.
        /// Note that <see cref="M:zxGs.rVKy.HVKl" /> should be called later.
        /// </summary>
        public void d() {
            // Capture is only recorded when this instance switched the flag on; if the canvas
            // already captured keyboard input it is left alone, so HVKl will not switch off
            // someone else's capture.
            if (!this.keyboardCaptured) {
                this.keyboardCaptured = false;
                zaldaNia.Controls.CanvasControl canvas = this.b();
                if (((canvas == null) 
                            || canvas.CaptureAllKeyboardInput)) {
                    return;
                }
                canvas.CaptureAllKeyboardInput = true;
                this.keyboardCaptured = true;
            }
        }
        
        /// <summary>
        /// Capture all of the touch input to improve user experience.
        /// Note that <see cref="M:zxGs.rVKy.i" /> should be called later.
        /// </summary>
        public void e() {
            // Only records capture it turned on itself, so i never clears touch capture that was
            // active before.
            if (!this.touchCaptured) {
                this.touchCaptured = false;
                zaldaNia.Controls.CanvasControl canvas = this.b();
                if (((canvas == null) 
                            || canvas.CaptureAllTouchInput)) {
                    return;
                }
                canvas.CaptureAllTouchInput = true;
                this.touchCaptured = true;
            }
        }
        
        /// <summary>
        /// Capture all of the mouse input to improve user experience.
        /// Note that <see cref="M:zxGs.rVKy.iVKr" /> should be called later.
        /// </summary>
        public void cVKZ() {
            // Only records capture it turned on itself, so iVKr never clears mouse capture that
            // was active before.
            if (!this.mouseCaptured) {
                this.mouseCaptured = false;
                zaldaNia.Controls.CanvasControl canvas = this.b();
                if (((canvas == null) 
                            || canvas.CaptureAllMouseInput)) {
                    return;
                }
                canvas.CaptureAllMouseInput = true;
                this.mouseCaptured = true;
            }
        }
        
        /// <summary>
        /// Force disable <see cref="P:zaldaNia.Controls.CanvasControl.CaptureAllKeyboardInput" />
        /// if this instance changed its value.
        /// </summary>
        public void HVKl() {
            // The flag is reset even when the canvas is gone, so a later d() can capture again.
            if (this.keyboardCaptured) {
                if ((this.b() != null)) {
                    this.b().CaptureAllKeyboardInput = false;
                }
                this.keyboardCaptured = false;
            }
        }
        
        /// <summary>
        /// Force disable <see cref="P:zaldaNia.Controls.CanvasControl.CaptureAllMouseInput" />
        /// if this instance changed its value.
        /// </summary>
        public void iVKr() {
            // The flag is reset even without a canvas, so a later cVKZ() starts fresh.
            if (this.mouseCaptured) {
                if ((this.b() != null)) {
                    this.b().CaptureAllMouseInput = false;
                }
                this.mouseCaptured = false;
            }
        }
        
        /// <summary>
        /// Force disable <see cref="P:zaldaNia.Controls.CanvasControl.CaptureAllTouchInput" />
        /// if this instance changed its value.
        /// </summary>
        public void i() {
            // The flag is reset even without a canvas, so a later e() starts fresh.
            if (this.touchCaptured) {
                if ((this.b() != null)) {
                    this.b().CaptureAllTouchInput = false;
                }
                this.touchCaptured = false;
            }
        }
        
        public rVKy() {
        }
    }
}
