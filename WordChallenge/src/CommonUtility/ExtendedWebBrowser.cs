using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WordChallenge.CommonUtility
{
    public delegate void NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);

    /// <summary>
    /// A WebBrowser that raises NewWindow3, which the plain control does not expose, from the
    /// browser's DWebBrowserEvents2 events.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        private AxHost.ConnectionPointCookie _cookie;

        public event NewWindow3EventHandler NewWindow3;

        /// <summary>
        /// Only the Windows browser is an ActiveX control with events to connect to; elsewhere
        /// there is no instance and nothing is connected.
        /// </summary>
        protected override void CreateSink()
        {
            base.CreateSink();
            if (this.ActiveXInstance != null)
            {
                _cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, new EventSink(this), typeof(DWebBrowserEvents2));
            }
        }

        protected override void DetachSink()
        {
            if (_cookie != null)
            {
                _cookie.Disconnect();
                _cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// Receives the browser's events and hands NewWindow3 on to the control's event.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
        public class EventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendedWebBrowser _browser;

            public EventSink(ExtendedWebBrowser browser)
            {
                _browser = browser;
            }

            public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                if (_browser.NewWindow3 != null)
                {
                    _browser.NewWindow3(ref ppDisp, ref Cancel, dwFlags, bstrUrlContext, bstrUrl);
                }
            }
        }
    }

    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(273)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }
}
