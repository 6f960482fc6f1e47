/*
 * Holds the data for one button slot (an index, a link name and data, and two file names), with a
 * ToString for logging and a static value comparison.
 */
using System;

namespace telterex.cl
{
    public class OneTouchBtnData
    {
        public override string ToString()
        {
            return String.Format("idx:{0},lnkNm:{1},lnkDt:{2},prm:{3},img:{4}", index, linkName, linkData, prmFileName, imageFileName);
        }

        /// <summary>
        /// Compares two buttons field by field rather than by reference. Two nulls match and one
        /// null does not. Strings compare by value through ==, so two separate objects with index 2
        /// and the same four strings count as equal.
        /// </summary>
        public static bool CompareBtnsVal(OneTouchBtnData btn1, OneTouchBtnData btn2)
        {
            if (btn1 == null && btn2 == null)
            {
                return true;
            }
            if ((btn1 == null && btn2 != null) || (btn2 == null && btn1 != null))
            {
                return false;
            }

            // A null string here matches only another null string.
            if (btn1.ImageFileName != btn2.ImageFileName || btn1.Index != btn2.Index || btn1.LinkData != btn2.LinkData || btn1.LinkName != btn2.LinkName ||
                btn1.PrmFileName != btn2.PrmFileName)
            {
                return false;
            }
            return true;
        }

        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        private string linkName;
        public string LinkName
        {
            get { return linkName; }
            set { linkName = value; }
        }

        private string linkData;
        public string LinkData
        {
            get { return linkData; }
            set { linkData = value; }
        }

        private string prmFileName;
        public string PrmFileName
        {
            get { return prmFileName; }
            set { prmFileName = value; }
        }

        private string imageFileName;
        public string ImageFileName
        {
            get { return imageFileName; }
            set { imageFileName = value; }
        }
    }
}
