/*
 * Abstract base that fixes an information-element identifier when constructed and exposes it
 * read-only.
 */
using Prot.Enums;

namespace Prot
{
    public abstract class BaseIE
    {
        private readonly CCMPIEIDS m_ID;

        public BaseIE(CCMPIEIDS _ID)
        {
            this.m_ID = _ID;
        }

        public CCMPIEIDS ID
        {
            get { return m_ID; }
        } 

    }
}
