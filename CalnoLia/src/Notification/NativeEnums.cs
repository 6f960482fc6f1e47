using System;
using System.Runtime.InteropServices;

namespace CalnoLia.Notification
{
    /// <summary>
    /// Bits are combined with OR into SHNOTIFICATIONDATA.grfFlags, e.g. CRITICAL | SILENT = 0x0022.
    /// Values must match the shell's constants.
    /// </summary>
    [Flags]
    internal enum SHNF
    {
        STRAIGHTTOTRAY = 0x0001, // display notification directly in tray, no hidden queue
        CRITICAL = 0x0002, // critical - display notification even if quiet hours
        FORCEMESSAGE = 0x0008, // Force a message type to play a sound
        DISPLAYON = 0x0010, // turns display on if user notification
        SILENT = 0x0020,     // No sound no matter what
        TITLETIME = 0x0080, // pszTitle contains text to display with time
        SPINNERS = 0x0100, // Notification has spinner control to get passed back
        SHNF_ALERTONUPDATE = 0x0200, // Only alert when alert is updated and quiet time has expired
    }


    /// <summary>
    /// Codes for the NMSHN structure
    /// </summary>
    internal enum SHNN
    {
        /// <summary>
        /// Negative codes compared against NMSHN.Code; the values must match the shell's exactly.
        /// </summary>
        LINKSEL = -1000,
        DISMISS = -1001,
        SHOW = -1002,
        NAVPREV = -1003,
        NAVNEXT = -1004,
    }
    /// <summary>
    /// Structure used to encapsulate data that defines a notification, use with SHNotificationAdd
    /// </summary> 
    [StructLayout(LayoutKind.Sequential)]
    internal struct SHNOTIFICATIONDATA
    {
        /// <summary>
        /// Size in bytes of the structure passed.
        /// </summary>
        public int cbStruct;

        /// <summary>
        /// Application chosen identifier. This value needs to be unique for each notification type.
        /// </summary>
        public int dwID;

        /// <summary>
        /// SHNP_* values to define priority order for notification
        /// </summary>
        public SHNP npPriority;

        /// <summary>
        /// Duration in seconds to display notification
        /// </summary>
        public int csDuration;

        /// <summary>
        /// handle to hicon used when displaying the notification
        /// </summary>
        public IntPtr hicon;

        /// <summary>
        /// SHNF_* values
        /// </summary>
        public SHNF grfFlags;


        /// <summary>
        /// class of object to receive custom events
        /// </summary>
        public Guid clsid;

        /// <summary>
        /// hwnd to receive custom events
        /// </summary>
        public IntPtr hwndSink;

        /// <summary>
        /// A path to a file or an HTML string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pszHTML;

        /// <summary>
        /// Title for the notification
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pszTitle;

        /// <summary>
        /// passed back to the app
        /// </summary>
        public int lParam;

        /// <summary>
        /// Left Softkey customization
        /// </summary>
        public SOFTKEYNOTIFY leftSoftKey;

        /// <summary>
        /// Right Softkey customization
        /// </summary>
        public SOFTKEYNOTIFY rightSoftKey;

        /// <summary>
        /// Name of HTML to display on Today screen in live mode.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pszTodaySK;

        /// <summary>
        /// Name of the HTML to display on the live Today page.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pszTodayExec;
    }
    /// <summary>
    /// Shell notification priority
    /// </summary>
    internal enum SHNP : int
    {
        /// <summary>
        /// Marshalled as a 4-byte int in npPriority. A zero-initialized SHNOTIFICATIONDATA has
        /// priority ICONIC.
        /// </summary>
        INFORM = 0x1B1,
        /// <summary>
        /// Don't interrupt the user - place in hidden queue only.
        /// </summary>
        ICONIC = 0,
    }

    /// <summary>
    /// Defines what fields in the notification structure
    /// are being used.
    /// </summary>
    internal enum SHNUM : int
    {
        /// <summary>
        /// Combined with OR, e.g. TITLE | HTML = 0x0018. There is no [Flags] attribute, so ToString
        /// prints a combination as a plain number.
        /// </summary>
        PRIORITY = 0x0001,    // Notification priority
        DURATION = 0x0002,    // duration
        ICON = 0x0004,    // icon
        HTML = 0x0008,    // HTML file
        TITLE = 0x0010,    // Title
        SOFTKEYS = 0x0020,
        TODAYKEY = 0x0040,    // Today screen command name
        TODAYEXEC = 0x0080,    // Today screen HTML file to handle command
        SOFTKEYCMDS = 0x0100,    // Softkey command structures including pszTitle
        FLAGS = 0x0200,
    }

    /// <summary>
    /// Defines what action to perform if the softkey
    /// is pressed.
    /// </summary>
    [Flags]
    public enum SoftKeyType : uint
    {
        /// <summary>
        /// Perform the command then close the form
        /// </summary>
        Dismiss = 0,

        /// <summary>
        /// Hide the form but remain active, you can take
        /// away the X button but still do custom stuff
        /// </summary>
        Hide = 0x01,

        /// <summary>
        /// Don't close the form, just do your thing
        /// </summary>
        StayOpen = 0x02,

        /// <summary>
        /// Set this if you are submitting forms or which
        /// to change the enabled states of the form
        /// </summary>
        Submit = 0x04,

        /// <summary>
        /// This command's choice will be disabled 
        /// Does NOT gray out label
        /// </summary>
        Disabled = 0x08,

        /// <summary>
        /// Accept: submits the bubble's form, whose answer comes back as ResponseSubmitted; a
        /// bubble with no form gets the command (LeftSoftKeyClick). The bubble then closes.
        /// </summary>
        OK = Submit,
    }

    /// <summary>
    /// Info about the softkey
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SOFTKEYCMD
    {
        /// <summary>
        /// grfFlags takes SoftKeyType bits cast to uint. Dismiss is 0, so a zeroed command means
        /// Dismiss.
        /// </summary>
        public uint wpCmd;
        public uint grfFlags;
    }

    /// <summary>
    /// Define the the title and action to take
    /// for the left/right softkeys.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SOFTKEYNOTIFY
    {
        /// <summary>
        /// LPTStr marshals as a pointer to a string, so this field occupies pointer size ahead of
        /// skc.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pszTitle;
        public SOFTKEYCMD skc;
    }    

    /// <summary>
    /// Handler signature for spinner clicks, in the usual sender and args form.
    /// </summary>
    public delegate void SpinnerClickEventHandler(object sender, SpinnerClickEventArgs e);
}
