/*
 * Client registration response tagged with CCMP_RES_ID_CLIENT_REG, adding only a description
 * string that stays null until set.
 */
namespace telterex.cl
{
    public class ResRegister : Response
    {
        #region Class parameters
        private string description;
        #endregion

        #region ctor
        public ResRegister() : base(Prot.Enums.CCMPResIDS.CCMP_RES_ID_CLIENT_REG)
        {
        }
        #endregion

        #region Properties
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        #endregion
    }
}
