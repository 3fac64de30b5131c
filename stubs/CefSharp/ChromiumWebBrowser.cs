// Stand-in for CefSharp's WinForms browser control (no Chromium here): it draws its address, raises
// FrameLoadEnd once its window exists, keeps registered objects and writes scripts it is asked to
// run to standard output. It has no script engine.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        public string Address { get; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IRenderProcessMessageHandler RenderProcessMessageHandler { get; set; }
        public IRequestContext RequestContext { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void ExecuteScriptAsync(string script)
        {
            Console.WriteLine("ExecuteScriptAsync: " + script);
        }

        public IFrame GetMainFrame()
        {
            return new Frame();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(Address, Font, Brushes.Black, 10, 10);
        }

        class Frame : IFrame
        {
            public Task<JavascriptResponse> EvaluateScriptAsync(string script)
            {
                return Task.FromResult(new JavascriptResponse { Success = false, Message = "No script engine in the CefSharp stand-in" });
            }
        }
    }
}
