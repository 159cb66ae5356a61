// The tests' own exe, run with mono from its build folder, where the class writes its files;
// MONO_REGISTRY_PATH names a fresh registry folder for it.
using System;
using System.IO;
using KeyGenerator;

class Tests
{
	/// <summary>
	/// Counters shared by every test; Main turns them into the exit code.
	/// </summary>
	static int passed, failed;
	static clsLicenseKeySingleton license = clsLicenseKeySingleton.GetInstance();

	/// <summary>
	/// Runs one check and counts a thrown exception as a failure after printing it, so one broken
	/// test does not stop the rest.
	/// </summary>
	static void Test(string name, Func<bool> body)
	{
		bool ok;
		try { ok = body(); }
		catch (Exception e) { Console.WriteLine(e); ok = false; }
		if (ok) passed++; else failed++;
		Console.WriteLine((ok ? "PASS " : "FAIL ") + name);
	}

	// The path of a file beside the running exe, deleted so that the test starts without it.
	static string Beside(string name)
	{
		string sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
		File.Delete(sPath);
		return sPath;
	}

	static int Main()
	{
		Test("installation marker", () =>
		{
			// Relies on the fresh registry folder, so the marker must be absent before this first
			// test creates it.
			bool before = license.CheckForKey();
			license.CreateKey();
			return !before && license.CheckForKey();
		});
		Test("install date in the registry", () =>
		{
			license.CreateKey();
			// Right after CreateKey no date has been written yet, so the read is expected to give
			// an empty string.
			bool empty = license.ReadFromRegistry() == "";
			license.CreateKey();
			license.WriteDateToRegistry("Sunday, 13 December 2026");
			bool back = license.ReadFromRegistry() == "Sunday, 13 December 2026";
			// The key reopened this way is expected to be read-only, so the write must throw
			// UnauthorizedAccessException for the test to pass.
			license.OpenKey();
			try { license.WriteDateToRegistry("read-only"); return false; }
			catch (UnauthorizedAccessException) { return empty && back; }
		});
		Test("key validation refuses an unlisted and an empty key", () =>
			!license.ValidateKey("MADE-UP-KEY-0000") && !license.ValidateKey(""));
		Test("install date in a file", () =>
		{
			Beside("LicenseDate.txt");
			bool missing = license.ReadFromFile() == "";
			string curDate = license.WriteDateToFile();
			return missing && curDate == DateTime.Now.ToLongDateString() && license.ReadFromFile() == curDate;
		});
		Test("licence key file", () =>
		{
			string sPath = Beside("License.txt");
			bool missing = license.ReadKey() == "";
			license.AddKey("first-made-up-key");
			license.AddKey("second-made-up-key");
			// The second AddKey must replace the first, leaving the file with only that key and
			// one line break.
			bool replaced = license.ReadKey() == "second-made-up-key"
				&& File.ReadAllText(sPath) == "second-made-up-key" + Environment.NewLine;
			File.WriteAllText(sPath, "");
			// An emptied file is expected to read as null, unlike a missing file, which reads as
			// an empty string.
			return missing && replaced && license.ReadKey() == null;
		});
		Console.WriteLine(passed + " passed, " + failed + " failed");
		// Exit code 1 if any test failed.
		return failed == 0 ? 0 : 1;
	}
}
