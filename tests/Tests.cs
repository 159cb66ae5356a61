// The tests' own exe, run with mono from its build folder, where the class writes its files;
// MONO_REGISTRY_PATH names a fresh registry folder for it.
using System;
using System.IO;
using KeyGenerator;

class Tests
{
	static int passed, failed;
	static clsLicenseKeySingleton license = clsLicenseKeySingleton.GetInstance();

	static void Test(string name, Func<bool> body)
	{
		bool ok;
		try { ok = body(); }
		catch (Exception e) { Console.WriteLine(e); ok = false; }
		if (ok) passed++; else failed++;
		Console.WriteLine((ok ? "PASS " : "FAIL ") + name);
	}

	static int Main()
	{
		Test("installation marker", () =>
		{
			bool before = license.CheckForKey();
			license.CreateKey();
			return !before && license.CheckForKey();
		});
		Test("install date in the registry", () =>
		{
			license.CreateKey();
			bool empty = license.ReadFromRegistry() == "";
			license.CreateKey();
			license.WriteDateToRegistry("Sunday, 13 December 2026");
			bool back = license.ReadFromRegistry() == "Sunday, 13 December 2026";
			license.OpenKey();
			try { license.WriteDateToRegistry("read-only"); return false; }
			catch (UnauthorizedAccessException) { return empty && back; }
		});
		Test("key validation refuses an unlisted and an empty key", () =>
			!license.ValidateKey("MADE-UP-KEY-0000") && !license.ValidateKey(""));
		Console.WriteLine(passed + " passed, " + failed + " failed");
		return failed == 0 ? 0 : 1;
	}
}
