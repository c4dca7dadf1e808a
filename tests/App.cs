/*
 * Runs the example under mono as a child process, types a command script into it and returns what
 * it printed. Each App owns a unique temp folder whose data/ subfolder is made in the constructor,
 * passed to the program as STANDIN_DATA_DIR and deleted in Dispose. Eeprom and SeedEeprom read and
 * write eeprom.bin there, and Shows splits the captured output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example, as the README does, with its own data folder, types the commands and
/// returns what it printed.
/// </summary>
public class App : IDisposable
{
	public const string Connect = "wait 1\ntap buttonScan\nwait 1.5\ntoggle Device1\ntap connectButton\nwait 3\n";

	public readonly string Folder = Path.Combine(Path.GetTempPath(), "renvetor-test-" + Guid.NewGuid().ToString("N"));
	public string DataDir => Path.Combine(Folder, "data");
	public string Errors = "";
	// The program's own folder, as a desktop app starts; the flasher finds its images in default/ there.
	public string WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;

	public App()
	{
		Directory.CreateDirectory(DataDir);
	}

	public string Run(string scene, string commands, params string[] environment)
	{
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe") + "\" " + scene) {
			WorkingDirectory = WorkingDirectory, UseShellExecute = false,
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		};
		start.EnvironmentVariables["STANDIN_DATA_DIR"] = DataDir;
		foreach (string setting in environment) {
			// The limit of 2 keeps any later '=' in the value, so "A=b=c" sets A to "b=c".
			string[] pair = setting.Split(new[] { '=' }, 2);
			start.EnvironmentVariables[pair[0]] = pair[1];
		}
		using (Process process = Process.Start(start)) {
			// Stderr is read in the background so a full stderr pipe can't stall the child while
			// stdout is read to the end.
			var errors = process.StandardError.ReadToEndAsync();
			// The trailing quit makes the program end once the script is done.
			process.StandardInput.Write(commands + "quit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(60000), "the app did not end");
			Errors = errors.Result;
			return output;
		}
	}

	/// <summary>
	/// The blocks that `show` printed, in order.
	/// </summary>
	public static string[] Shows(string output)
	{
		var shows = new System.Collections.Generic.List<string>();
		// Each block runs from its "--- show" up to the next "--- end", which is left out.
		for (int at = output.IndexOf("--- show"); at >= 0; at = output.IndexOf("--- show", at + 1)) {
			shows.Add(output.Substring(at, output.IndexOf("--- end", at) - at));
		}
		return shows.ToArray();
	}

	public string EepromFile => Path.Combine(DataDir, "eeprom.bin");

	public sbyte[] Eeprom()
	{
		// The casts make bytes above 127 negative, so 200 reads as -56.
		return Array.ConvertAll(File.ReadAllBytes(EepromFile), b => (sbyte)b);
	}

	public void SeedEeprom(params int[] indexValuePairs)
	{
		byte[] ee = new byte[512];
		for (int i = 0; i < indexValuePairs.Length; i += 2) {
			// SeedEeprom(3, 7) sets byte 3 to 7, and every other byte of the 512 stays 0.
			ee[indexValuePairs[i]] = (byte)indexValuePairs[i + 1];
		}
		File.WriteAllBytes(EepromFile, ee);
	}

	public void Dispose()
	{
		// A failed delete is ignored so cleanup can't fail a test.
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
