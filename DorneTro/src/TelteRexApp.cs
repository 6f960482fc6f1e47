using System.Windows.Forms;

namespace DorneTro
{
	/// <summary>
	/// DorneTro.exe's start: runs the debug form, which registers itself here as it is created.
	/// </summary>
	static class TelteRexApp
	{
		public static DorneTroForm m_DorneTroForm;

		static void Main(string[] args)
		{
			Util.MsgBox.ModuleName = "DorneTro";
			DorneTroForm form = new DorneTroForm();
			// A form that found no service or no Wi-Fi has closed itself while being created.
			if (!form.IsDisposed)
			{
				Application.Run(form);
			}
		}
	}
}
