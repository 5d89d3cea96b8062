using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace IxvirenServer.Tests
{
    public class CloseTests
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern long XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, long window, out long root, out long parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] static extern int XFetchName(IntPtr display, long window, out IntPtr name);
        [DllImport("libX11.so.6")] static extern long XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, long window, bool propagate, long mask, long[] xevent);
        [DllImport("libX11.so.6")] static extern int XFlush(IntPtr display);

        static IntPtr m_Display = XOpenDisplay(IntPtr.Zero);

        /// <summary>
        /// The top-level windows named "Ixviren Server" on the display.
        /// </summary>
        static long[] Windows()
        {
            long root, parent;
            IntPtr children, name;
            int count;
            XQueryTree(m_Display, XDefaultRootWindow(m_Display), out root, out parent, out children, out count);
            return Enumerable.Range(0, count).Select(i => Marshal.ReadInt64(children, i * 8))
                .Where(w => XFetchName(m_Display, w, out name) != 0 && Marshal.PtrToStringAnsi(name) == "Ixviren Server").ToArray();
        }

        [Fact]
        public void ClosingTheWindow_ShutsTheServersDownAndEndsTheProcess()
        {
            long[] before = Windows();
            using (Process program = TestProgram.Start(TestProgram.FreePort(), 50))
            {
                long window = 0;
                TestProgram.WaitFor(() => (window = Windows().Except(before).FirstOrDefault()) != 0);
                // an XClientMessageEvent: type ClientMessage, serial, send_event, display, window, WM_PROTOCOLS, format 32, WM_DELETE_WINDOW
                long[] message = new long[24];
                message[0] = 33;
                message[4] = window;
                message[5] = XInternAtom(m_Display, "WM_PROTOCOLS", false);
                message[6] = 32;
                message[7] = XInternAtom(m_Display, "WM_DELETE_WINDOW", false);
                XSendEvent(m_Display, window, false, 0, message);
                XFlush(m_Display);
                Assert.True(program.WaitForExit(10000));
                Assert.Equal(0, program.ExitCode);
            }
        }
    }
}
