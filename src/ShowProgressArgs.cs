/*
 * Carries one progress step (total, current, message) to event handlers; Cancel starts false and a
 * handler may set it.
 */
using System;

namespace VCTBiz
{
    public class ShowProgressArgs : EventArgs
    {
        public ShowProgressArgs(int total, int current, string message)
        {
            this.Total = total;
            this.Current = current;
            this.Message = message;
        }
        public int Total;
        public int Current;
        public bool Cancel;
        public string Message = string.Empty;
    }
}
