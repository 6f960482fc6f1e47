// Stand-in for Microsoft.WindowsCE.Forms.ResponseSubmittedEventArgs (not the product's code): the
// link or form answer a user chose in a notification bubble.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class ResponseSubmittedEventArgs : EventArgs
    {
        private string m_Response;

        public ResponseSubmittedEventArgs(string _Response)
        {
            m_Response = _Response;
        }

        public string Response
        {
            get { return m_Response; }
        }
    }
}
