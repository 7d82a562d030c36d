using System;
using System.IO;
using Host;

namespace Tests
{
    /// <summary>
    /// A game started from the host as the README's start command does, with its own save folder.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string m_dataDir;
        public readonly GameHost m_host;
        readonly StringWriter m_out = new StringWriter();
        readonly bool m_ownsDataDir;

        public GameRun(string dataDir = null)
        {
            m_ownsDataDir = dataDir == null;
            m_dataDir = dataDir ?? NewDataDir();
            m_host = new GameHost(m_dataDir, m_out);
            m_host.Start();
        }

        public static string NewDataDir()
        {
            return Path.Combine(Path.GetTempPath(), "bubble-test-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            m_out.GetStringBuilder().Clear();
            foreach (string c in commands)
            {
                m_host.Run(c);
            }
            return m_out.ToString();
        }

        public string Screen()
        {
            return Do("screen");
        }

        public void Dispose()
        {
            m_host.Quit();
            if (m_ownsDataDir)
            {
                Directory.Delete(m_dataDir, true);
            }
        }
    }
}
