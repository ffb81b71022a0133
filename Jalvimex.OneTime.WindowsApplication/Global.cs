using System.Windows.Forms;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// Class to supply global OneTime setting to all applications
	/// interconnected with OneTime.
	/// </summary>
	public class Global
	{		
		/// <summary>
		/// Registry path root. Must be specified with constructor.
		/// </summary>
		private string strRegKeyBase = "";

		/// <summary>
		/// Constructor requires the base key path relative to
		/// Software. So "OneTime" resolves to Software\OneTime
		/// and stores individual values below.
		/// </summary>
		/// <param name="baseKey">baseKey</param>
		public Global(string baseKey)
		{
			// Settings go under HKEY_CURRENT_USER, so each Windows user has separate values. For
			// example, "OneTime" gives Software\OneTime.
			this.strRegKeyBase = "Software\\" + baseKey;
		}

		/// <summary>
		/// Get a specific setting for this key.
		/// </summary>
		/// <param name="key">key part of the setting</param>
		/// <returns>string containing the requested value.</returns>
		public string Get(string key)
		{
			Microsoft.Win32.RegistryKey rk;

			// CreateSubKey opens the key or creates it, so even a read leaves the key in place.
			rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.strRegKeyBase);

			// A missing value returns "". A value stored as a non-string type makes this cast
			// throw.
			return (string) rk.GetValue(key, "");
		}

		/// <summary>
		/// Set a specific setting for this key.
		/// </summary>
		/// <param name="key">key part of the setting</param>
		/// <param name="newValue">new value for this key</param>
		public void Set(string key, string newValue)
		{
			Microsoft.Win32.RegistryKey rk;

			rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.strRegKeyBase);

			rk.SetValue(key, newValue);
		}
	}
}
