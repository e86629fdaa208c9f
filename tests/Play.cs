using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Runs the example as a player would: typed commands in, the game's log out.</summary>
sealed class Play {
    public const string Finish = "press\nwait 20\n";
    /// <summary>Stops at the first drop-off, then crawls into the traffic crossing at x 100.</summary>
    public const string ToFirstDropOff = "press\nwait 5.8\nrelease\nwait 3.5\n";
    public const string Crash = ToFirstDropOff + "press\nwait 0.6\nrelease\nwait 7\n";

    public string Output, PrefsFile;

    /// <summary>platform is GameSetting.xml's AdPlatform, or null for no setting file; prefs is what the
    /// saved preferences hold before the start, or the file of an earlier run.</summary>
    public static Play Run(string commands, string platform = "1", string prefs = "", string prefsFile = null) {
        string bin = AppContext.BaseDirectory, data = Path.Combine(bin, "data-" + (platform ?? "none"));
        lock (typeof(Play)) if (!Directory.Exists(data)) {
            Directory.CreateDirectory(data);
            Directory.CreateSymbolicLink(Path.Combine(data, "Resources"), Path.Combine(bin, "Resources"));
            if (platform != null) {
                Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
                File.WriteAllText(Path.Combine(data, "StreamingAssets", "GameSetting.xml"),
                    $"<Config><AdPlatform>{platform}</AdPlatform><IsDebugBuild>true</IsDebugBuild></Config>");
            }
        }
        if (prefsFile == null) File.WriteAllText(prefsFile = Path.GetTempFileName(), prefs);
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (var a in new[] { Path.Combine(bin, "Example.dll"), prefsFile, "1", data }) start.ArgumentList.Add(a);
        using var p = Process.Start(start);
        p.StandardInput.Write(commands);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return new Play { Output = output, PrefsFile = prefsFile };
    }

    public string Pref(string key) =>
        File.ReadAllLines(PrefsFile).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();

    /// <summary>The money shown in the last screen.</summary>
    public int Money => int.Parse(Regex.Matches(Output, @"money (\d+) \|").Last().Groups[1].Value);

    /// <summary>What the game printed from the last time the command was typed, up to another command.</summary>
    public string After(string command, string until = null) {
        string rest = Output.Substring(Output.LastIndexOf("> " + command));
        return until == null ? rest : rest.Substring(0, rest.IndexOf("> " + until));
    }
}
