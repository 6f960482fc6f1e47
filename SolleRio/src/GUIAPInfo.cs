/*
 * Extends the communication layer's access-point record with a display string for signal quality,
 * recomputed from the strength type whenever the record is built or updated.
 */
using System;
using SolleRio;
using SolleRio.Resources;
using System.Windows.Forms;


namespace SolleRio
{
    public sealed class GUIAPInfo : Comm.APInfo
    {
        public string m_Quality;

        /// <summary>
        /// Leaves m_Quality null until Update is called.
        /// </summary>
        internal GUIAPInfo()
        {
        }

        public GUIAPInfo(Comm.APInfo _APInfo)
        {
            Update(_APInfo);
        }

        public void Update(Comm.APInfo _APInfo)
        {
            // Base fields are copied first, then the quality text is derived from the same source
            // record, so both stay in step.
            base.Update(_APInfo);

            m_Quality = StrengthToString(_APInfo.StrengthType);
        }
        private String StrengthToString(Comm.StrengthType st)
        {
            // Any strength value outside the five listed cases falls back to the Poor text.
            String strength = Strings.Poor;
            switch (st)
            {
                case (Comm.StrengthType.Poor):
                    strength = Strings.Poor;
                    break;
                case (Comm.StrengthType.Low):
                    strength = Strings.Low;
                    break;
                case (Comm.StrengthType.Good):
                     strength = Strings.Good;
                   break;
                case (Comm.StrengthType.VeryGood):
                    strength = Strings.VeryGood;
                    break;
                case (Comm.StrengthType.Strong):
                    strength = Strings.Strong;
                    break;
            }

            return strength;
        }
    }
}
