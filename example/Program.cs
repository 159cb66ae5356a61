// The part of the Windows Forms program that uses the class, as it does at its start.
using System;
using KeyGenerator;

class Program
{
	static void Main(string[] args)
	{
		clsLicenseKeySingleton license = clsLicenseKeySingleton.GetInstance();
		if (!license.CheckForKey())
		{
			license.CreateKey();
			license.WriteDateToRegistry(license.WriteDateToFile());
			license.CloseKey();
		}
		Console.WriteLine("Installed (file): " + license.ReadFromFile());
		Console.WriteLine("Installed (registry): " + license.ReadFromRegistry());

		string strKey = args.Length > 0 ? args[0] : license.ReadKey();
		if (string.IsNullOrEmpty(strKey))
			Console.WriteLine("There is no licence key.");
		else if (!license.ValidateKey(strKey))
			Console.WriteLine("The licence key is refused.");
		else
		{
			if (args.Length > 0)
				license.AddKey(strKey);
			Console.WriteLine("The program is licensed.");
		}
	}
}
