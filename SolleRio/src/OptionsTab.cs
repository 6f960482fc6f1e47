/*
 * Options tab handlers: hides the GPS checkbox on load, and saves options immediately when the
 * sounds or startup controls are clicked.
 */
namespace SolleRio
{
    class OptionsTab
    {
        internal void FormLoading()
        {
            TelteRexFormLogic.UnqInst.CheckBoxGPS.Visible = false;
        }

        internal void OnCheckBoxGPSClick()
        {

        }
        internal void OnCheckBoxSoundsClick()
        {
            TelteRexFormLogic.UnqInst.SaveOptions();
        }

        internal void OnRadioBtnStrtupClick()
        {
            TelteRexFormLogic.UnqInst.SaveOptions();
        }
    }
}
