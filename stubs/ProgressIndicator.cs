// Stand-in for the ProgressControls library's ProgressIndicator, which no package registry serves
// here: a ring of dots whose bright dot turns between Start() and Stop().
using System.Drawing;
using System.Windows.Forms;

namespace ProgressControls
{
    public class ProgressIndicator : Control
    {
        private const int Dots = 8;
        private readonly Timer timer = new Timer { Interval = 100 };
        private int current = -1;

        public float Percentage { get; set; }

        public ProgressIndicator()
        {
            DoubleBuffered = true;
            timer.Tick += (sender, e) => { current = (current + 1) % Dots; Invalidate(); };
        }

        public void Start()
        {
            current = 0;
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
            current = -1;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float size = System.Math.Min(Width, Height) / 6f;
            float radius = System.Math.Min(Width, Height) / 2f - size;
            for (int i = 0; i < Dots; i++)
            {
                double angle = 2 * System.Math.PI * i / Dots;
                float x = Width / 2f + radius * (float)System.Math.Cos(angle) - size / 2;
                float y = Height / 2f + radius * (float)System.Math.Sin(angle) - size / 2;
                using (Brush brush = new SolidBrush(i == current ? Color.DimGray : Color.Gainsboro))
                    e.Graphics.FillEllipse(brush, x, y, size, size);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
