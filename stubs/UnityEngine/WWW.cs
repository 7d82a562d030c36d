// Stand-in for UnityEngine.WWW (legacy download class): reads local files (file:// URLs or plain paths); like a download,
// it is done from the next frame on.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_bytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.StartsWith("http://") || path.StartsWith("https://")) error = "Cannot connect to destination host";
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else m_bytes = File.ReadAllBytes(path);
            m_frame = Time.frameCount;
        }

        readonly int m_frame;

        public string url { get; private set; }
        public bool isDone { get { return Time.frameCount > m_frame; } }
        public string error { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting { get { return !isDone; } }

        // A blank texture of the image's size (read from its header), 8 x 8 when that cannot be read.
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) };
                tex.LoadImage(m_bytes);
                return tex;
            }
        }

        public void Dispose() { }
    }
}
