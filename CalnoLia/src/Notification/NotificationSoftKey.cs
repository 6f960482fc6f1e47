using System;

namespace CalnoLia.Notification
{
    /// <summary>
    /// The structure is used by the system notification UI manager to
    ///  describe a soft key
    /// </summary>
    public class NotificationSoftKey
    {
        private String title;
        private SoftKeyType type;

        /// <summary>
        /// A title of one space is used, so Title is not null through this constructor.
        /// </summary>
        public NotificationSoftKey(SoftKeyType type)
            : this(type, " ")
        {
        }

        public NotificationSoftKey(SoftKeyType type, String title)
        {
            this.title = title;
            this.type = type;
        }


        public String Title
        {
            get { return title; }
        }

        /// <summary>
        /// Gets the type of the soft key.
        /// </summary>
        public SoftKeyType Type
        {
            get { return type; }
        }
    }
}
