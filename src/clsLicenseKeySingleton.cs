/*
 * Manages a product license through one shared instance. It checks for and creates a registry
 * subkey under HKEY_LOCAL_MACHINE, stores an accepted key and a date as one-line text files beside
 * the executable, and copies the date into a registry value. ValidateKey compares a candidate
 * against a fixed list, and AddKey saves it and marks the instance valid. The key field is shared
 * state: CreateKey must leave it open for WriteDateToRegistry, while CheckForKey and
 * ReadFromRegistry reopen it and then close it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;

namespace KeyGenerator
{
	public class clsLicenseKeySingleton
	{
		private static clsLicenseKeySingleton uniqueInstance;
		private RegistryKey key;
		private RegistryKey key2;
		/// <summary>
		/// Set to true only by AddKey, so it stays false on a fresh instance until a key is saved.
		/// </summary>
		private bool m_KeyIsValid;

		public clsLicenseKeySingleton()
			{}


		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static clsLicenseKeySingleton GetInstance()
		{
			if (uniqueInstance == null)
			{
				uniqueInstance = new clsLicenseKeySingleton(); //thread unsafe
			}

			return uniqueInstance;
		}

		public bool KeyIsValid
			{get{return m_KeyIsValid;}}

		public bool CheckForKey()
		{
			// Opens the subkey only to test whether it exists, then closes it, so key must be
			// reopened before any later use.
			key = Registry.LocalMachine.OpenSubKey("Software\\Syrevik\\KeyGen");

			if (key == null)
				return false;

			key.Close();
			return true;

		}

		public void CreateKey()
		{
			// CreateSubKey creates the subkey if it is absent and opens it writable, leaving the
			// handle in key for WriteDateToRegistry.
			key = Registry.LocalMachine.CreateSubKey("Software\\Syrevik\\KeyGen");
		}

		public string ReadKey()
		{
			try
			{
				string sPath = Application.ExecutablePath;
				// Cuts the path off at the last separator to get the executable's folder, so
				// C:\App\prog.exe gives C:\App\License.txt.
				int subLenth = sPath.LastIndexOf(Path.DirectorySeparatorChar);
				sPath = sPath.Substring(0, subLenth); 
				sPath = sPath + Path.DirectorySeparatorChar + "License.txt";

				if (File.Exists(sPath))
				{

					// Only the first line is returned, and an empty file gives null from ReadLine.
					StreamReader objReader = File.OpenText(sPath);
					string sLine = null;
					sLine = objReader.ReadLine();
					objReader.Close();
					return sLine;
				}
				else
				{
					return "";
				}
			}
			catch (FileNotFoundException)
			{
				return "";
			}

		}

		public void AddKey(string strKeyVal)
		{

			string sPath = Application.ExecutablePath;
			int subLenth = sPath.LastIndexOf(Path.DirectorySeparatorChar);
			sPath = sPath.Substring(0, subLenth); 
			sPath = sPath + Path.DirectorySeparatorChar + "License.txt";

			// Overwrites any existing License.txt with the single key line.
			StreamWriter objWriter = new StreamWriter(sPath);
			objWriter.WriteLine(strKeyVal);
			objWriter.Close();
			m_KeyIsValid = true;
		}

		public string WriteDateToFile()
		{
			string sPath = Application.ExecutablePath;
			int subLenth = sPath.LastIndexOf(Path.DirectorySeparatorChar);
			sPath = sPath.Substring(0, subLenth); 
			sPath = sPath + Path.DirectorySeparatorChar + "LicenseDate.txt";

			// The long date format follows the current culture, so the stored text differs between
			// locales.
			string curDate = DateTime.Now.ToLongDateString();

			StreamWriter objWriter = new StreamWriter(sPath);
			objWriter.WriteLine(curDate);
			objWriter.Close();
			return curDate;
		}

		public void WriteDateToRegistry(string strDate)
		{
			// SetValue needs a writable handle, such as the one left by CreateKey, and OpenKey's
			// read-only handle will not do.
			key.SetValue("Date", strDate);
		}

		public string ReadFromFile()
		{
			try
			{
				string sPath = Application.ExecutablePath;
				int subLenth = sPath.LastIndexOf(Path.DirectorySeparatorChar);
				sPath = sPath.Substring(0, subLenth); 
				sPath = sPath + Path.DirectorySeparatorChar + "LicenseDate.txt";

				if (File.Exists(sPath))
				{

					StreamReader objReader = File.OpenText(sPath);
					string sLine = null;
					sLine = objReader.ReadLine();
					objReader.Close();
					return sLine;
				}
				else
				{
					return "";
				}
			}
			catch (FileNotFoundException)
			{
				return "";
			}
		}

		public string ReadFromRegistry()
		{
			string strDate = "";
			key = Registry.LocalMachine.OpenSubKey("Software\\Syrevik\\KeyGen");

			// If the Date value is missing, the method returns an empty string.
			if (key.GetValue("Date") != null)
			{
				strDate = Convert.ToString(key.GetValue("Date"));
			}
			key.Close();
			return strDate;
		} 


		public bool ValidateKey(string strKey)
		{
			bool bolValid = false;

			string[] arrKeys = new string[30];

			arrKeys[0] = "<LICENSE_KEY_00>";
			arrKeys[1] = "<LICENSE_KEY_01>";
			arrKeys[2] = "<LICENSE_KEY_02>";
			arrKeys[3] = "<LICENSE_KEY_03>";
			arrKeys[4] = "<LICENSE_KEY_04>";
			arrKeys[5] = "<LICENSE_KEY_05>";
			arrKeys[6] = "<LICENSE_KEY_06>";
			arrKeys[7] = "<LICENSE_KEY_07>";
			arrKeys[8] = "<LICENSE_KEY_08>";
			arrKeys[9] = "<LICENSE_KEY_09>";
			arrKeys[10] = "<LICENSE_KEY_10>";
			arrKeys[11] = "<LICENSE_KEY_11>";
			arrKeys[12] = "<LICENSE_KEY_12>";
			arrKeys[13] = "<LICENSE_KEY_13>";
			arrKeys[14] = "<LICENSE_KEY_14>";
			arrKeys[15] = "<LICENSE_KEY_15>";
			arrKeys[16] = "<LICENSE_KEY_16>";
			arrKeys[17] = "<LICENSE_KEY_17>";
			arrKeys[18] = "<LICENSE_KEY_18>";
			arrKeys[19] = "<LICENSE_KEY_19>";
			arrKeys[20] = "<LICENSE_KEY_20>";
			arrKeys[21] = "<LICENSE_KEY_21>";
			arrKeys[22] = "<LICENSE_KEY_22>";
			arrKeys[23] = "<LICENSE_KEY_23>";
			arrKeys[24] = "<LICENSE_KEY_24>";
			arrKeys[25] = "<LICENSE_KEY_25>";
			arrKeys[26] = "<LICENSE_KEY_26>";
			arrKeys[27] = "<LICENSE_KEY_27>";
			arrKeys[28] = "<LICENSE_KEY_28>";
			arrKeys[29] = "<LICENSE_KEY_29>";

			for (int cnt = 0; cnt < 30; cnt++)
			{
				// Both sides are upper-cased, so "abcd" matches "ABCD", and the loop stops at the
				// first match.
				if (arrKeys[cnt].ToString().ToUpper() == strKey.ToUpper())
				{
					bolValid = true;
					break;
				}

				else
				{
					bolValid = false;
				}
			}
			return bolValid;
		}

		public void OpenKey()
		{
			key = Registry.LocalMachine.OpenSubKey("Software\\Syrevik\\KeyGen");
		}

		public void CloseKey()
		{
			Registry.LocalMachine.Close();
		}

	}		
}
