/*
 * Shows a borderless, centred startup window with two labels, held as one lazily created instance
 * in current. Callers set the image, the transparency key and the label bounds, then call
 * ShowSplashScreen. They update text through SetInfo and SetStatus, from any thread. The static
 * CloseSplashScreen fades, closes and disposes the window and clears current, so the next access
 * to Current builds a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bravebex
{
    /// <summary>
    /// Startbild mit Info- und Statuszeile; das Hauptfenster schliesst es mit CloseSplashScreen.
    /// </summary>
    public class SplashScreen : Form
    {
        private static SplashScreen current;

        private readonly Label infoLabel = new Label { BackColor = Color.Transparent };
        private readonly Label statusLabel = new Label { BackColor = Color.Transparent };

        private SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Controls.Add(infoLabel);
            Controls.Add(statusLabel);
        }

        public static SplashScreen Current
        {
            get { return current ?? (current = new SplashScreen()); }
        }

        public Color SetTransparentKey
        {
            set { TransparencyKey = value; }
        }

        public Image SetBackgroundImage
        {
            set
            {
                BackgroundImage = value;
                // The window takes exactly the image's size; a null value throws here.
                ClientSize = value.Size;
            }
        }

        /// <summary>
        /// Beim Anzeigen und Schliessen ein- und ausblenden
        /// </summary>
        public bool Fade { get; set; }

        public void SetInfoLabel(Point location, int width, int height)
        {
            infoLabel.Location = location;
            infoLabel.Size = new Size(width, height);
        }

        public void SetStatusLabel(Point location, int width, int height)
        {
            statusLabel.Location = location;
            statusLabel.Size = new Size(width, height);
        }

        public string SetInfo
        {
            set { SetText(infoLabel, value); }
        }

        /// <summary>
        /// Darf aus jedem Thread gesetzt werden.
        /// </summary>
        public string SetStatus
        {
            set { SetText(statusLabel, value); }
        }

        private void SetText(Label label, string text)
        {
            if (InvokeRequired)
            {
                // From another thread the call is queued to the UI thread and returns at once
                // without waiting.
                BeginInvoke(new Action(() => SetText(label, text)));
                return;
            }
            label.Text = text;
            // Refresh repaints the label immediately instead of waiting for the message loop.
            label.Refresh();
        }

        public void ShowSplashScreen()
        {
            Opacity = Fade ? 0 : 1;
            Show();
            // Fades in by steps of 0.1 with 20 ms pauses, about ten steps or 0.2 s; DoEvents lets
            // the window paint while this loop holds the UI thread.
            for (double opacity = 0.1; Fade && opacity <= 1; opacity += 0.1)
            {
                Opacity = opacity;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Ensures full opacity after the loop and also when Fade is off.
            Opacity = 1;
            Application.DoEvents();
        }

        /// <summary>
        /// Schliesst das Startbild, falls es angezeigt wird.
        /// </summary>
        public static void CloseSplashScreen()
        {
            if (current == null)
                return;
            // Touches the form directly, so it must run on the UI thread; it fades out in the same
            // steps before closing.
            for (double opacity = 1; current.Fade && opacity > 0; opacity -= 0.1)
            {
                current.Opacity = opacity;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            current.Close();
            current.Dispose();
            // Cleared so that Current creates a fresh window next time.
            current = null;
        }
    }
}
