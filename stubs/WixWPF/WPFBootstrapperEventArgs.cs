// Stand-in for WixWPF's WPFBootstrapperEventArgs<T> (third-party WiX/WPF bridge, not served by any
// registry here): the engine's event arguments as a window handler receives them.
namespace WixWPF
{
    using System;

    public class WPFBootstrapperEventArgs<T> where T : EventArgs
    {
        public WPFBootstrapperEventArgs(T arguments)
        {
            Arguments = arguments;
        }

        public T Arguments { get; private set; }

        /// <summary>
        /// True stops the default handling that follows the window's handler.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
