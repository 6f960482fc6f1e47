// Stand-in for the hessiancsharp library (not the product's code): a Hessian fault or a reply that could not be read.
using System;

namespace hessiancsharp.io
{
    public class CHessianException : Exception
    {
        private string m_Code;

        public CHessianException(string _Message)
            : base(_Message)
        {
        }

        public CHessianException(string _Code, string _Message)
            : base(_Code + ": " + _Message)
        {
            m_Code = _Code;
        }

        /// <summary>
        /// The fault's code (ProtocolException, NoSuchMethodException, ServiceException ...); null when the reply itself was bad.
        /// </summary>
        public string Code
        {
            get { return m_Code; }
        }
    }
}
