// Runs the game the way a player does: the host program in its own process (so each job starts from
// a fresh game), fed commands on standard input, reading `show` screens from standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Tests
{
    public sealed class Screen
    {
        public readonly List<string> Lines;
        public readonly float X, Z, Tilt;
        public readonly bool Down;

        public Screen(List<string> lines)
        {
            Lines = lines;
            string hero = lines.Last();
            foreach (string part in hero.Substring("hero:".Length).Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = part.Split('=');
                if (kv[0] == "x") X = float.Parse(kv[1], CultureInfo.InvariantCulture);
                if (kv[0] == "z") Z = float.Parse(kv[1], CultureInfo.InvariantCulture);
                if (kv[0] == "tilt") Tilt = float.Parse(kv[1], CultureInfo.InvariantCulture);
                if (kv[0] == "down") Down = kv[1] == "true";
            }
        }

        public bool Has(string name)
        {
            return Lines.Any(l => l == name || l.StartsWith(name + ":"));
        }

        /// <summary>The text or value shown by the first object of that name.</summary>
        public string Value(string name)
        {
            string line = Lines.FirstOrDefault(l => l.StartsWith(name + ": "));
            return line == null ? null : line.Substring(name.Length + 2);
        }

        public float Number(string name)
        {
            return float.Parse(Value(name).TrimEnd('m'), CultureInfo.InvariantCulture);
        }
    }

    public sealed class HostSession : IDisposable
    {
        public readonly string DataPath;
        readonly Process process;
        readonly StringBuilder log = new StringBuilder();
        float deltaX;
        float lastTilt;

        /// <summary>A new game; prefs, when given, are the saved values it starts with.</summary>
        public HostSession(Dictionary<string, int> prefs = null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "drunk-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            if (prefs != null)
            {
                File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"),
                    JsonSerializer.Serialize(prefs.ToDictionary(p => p.Key, p => "i:" + p.Value)));
            }
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["PERSISTENT_DATA_PATH"] = DataPath;
            process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
        }

        public void Send(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        public void Wait(float seconds)
        {
            Send("wait " + seconds.ToString(CultureInfo.InvariantCulture));
        }

        public Screen Show()
        {
            Send("show");
            var lines = new List<string>();
            string line;
            do
            {
                line = process.StandardOutput.ReadLine();
                if (line == null) throw new Exception("the host stopped");
                lines.Add(line);
            }
            while (!line.StartsWith("hero:"));
            return new Screen(lines);
        }

        /// <summary>
        /// Everything logged so far. The host names an unknown command on its standard error, so
        /// once a marker sent now has come back, every earlier line has too.
        /// </summary>
        public string Log
        {
            get
            {
                string marker = "sync-" + Guid.NewGuid().ToString("N");
                Send(marker);
                for (int i = 0; i < 500; i++)
                {
                    lock (log) if (log.ToString().Contains(marker)) return log.ToString();
                    System.Threading.Thread.Sleep(10);
                }
                lock (log) return log.ToString();
            }
        }

        /// <summary>The saved value of an int pref, as the game keeps it.</summary>
        public int Pref(string key)
        {
            var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
            return prefs.TryGetValue(key, out string v) ? int.Parse(v.Substring(2)) : 0;
        }

        /// <summary>Starts the game and waits until the start panel is up.</summary>
        public Screen StartUp()
        {
            for (int i = 0; i < 50; i++)
            {
                Wait(0.2f);
                Screen screen = Show();
                if (screen.Has("startBtn") && !screen.Has("loadingImage")) return screen;
            }
            throw new Exception("no start panel");
        }

        /// <summary>
        /// Plays as a player does: every tenth of a second it looks at the tilt and drags the balance
        /// back toward the wanted tilt, until the condition holds or the time runs out.
        /// </summary>
        public Screen Balance(Func<Screen, bool> until, float seconds, Func<Screen, float> wantedTilt = null)
        {
            Screen screen = Show();
            for (float t = 0; t < seconds && !until(screen); t += 0.1f)
            {
                float want = wantedTilt == null ? 0 : wantedTilt(screen);
                float rate = (screen.Tilt - lastTilt) / 0.1f;
                lastTilt = screen.Tilt;
                // The game pushes with deltaX / 180 of its full force; a drag to the right lowers deltaX.
                float target = Math.Clamp((screen.Tilt - want) * 600 + rate * 300, -180, 180);
                Send("drag dianjiTuohuaiBtn " + (deltaX - target).ToString(CultureInfo.InvariantCulture));
                deltaX = target;
                Wait(0.1f);
                screen = Show();
            }
            return screen;
        }

        public void EndDrag()
        {
            Send("enddrag dianjiTuohuaiBtn");
            deltaX = 0;
        }

        /// <summary>Waits (without steering) until the condition holds.</summary>
        public Screen WaitFor(Func<Screen, bool> until, float seconds)
        {
            Screen screen = Show();
            for (float t = 0; t < seconds && !until(screen); t += 0.2f)
            {
                Wait(0.2f);
                screen = Show();
            }
            return screen;
        }

        public void Dispose()
        {
            try
            {
                Send("quit");
                if (!process.WaitForExit(10000)) process.Kill();
            }
            catch (Exception) { }
            try { Directory.Delete(DataPath, true); } catch (Exception) { }
        }
    }
}
