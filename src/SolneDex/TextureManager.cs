/*
 * Caches Texture2D objects by path and loads missing ones with WWW coroutines. A request either
 * returns a cached texture at once, or returns null and later passes the texture to its callback.
 * Requests for the same path made while a download is running share one TaskInfo, and their
 * callbacks are combined into one delegate. When the download finishes, the texture is cached, all
 * callbacks run, and the task is removed. Release and Clear remove cache entries only; they do not
 * destroy the textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex {


	public class TextureManager : Singleton<TextureManager> {

        Dictionary<string, Texture2D> _texMap = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Downloads still in progress, keyed by path. This is what merges duplicate requests.
        /// </summary>
        Dictionary<string, TaskInfo> _taskStatus = new Dictionary<string, TaskInfo>();

        class TaskInfo {
            public WWW www;
            public System.Action<Texture2D> callback;
            public string path;
        }

        public Texture2D GetTexture (string path) {
			Texture2D t;
            if (_texMap.TryGetValue(path, out t)) {
                return t;
            }
			return null;
		}

		public void ReleaseTexture (string path) {
            Texture2D tex;
			if (_texMap.TryGetValue(path, out tex)) {
				_texMap.Remove(path);
			}
		}

		public void ClearAllTexture () {
			_texMap.Clear();
		}

		/// <summary>
		/// On a cache hit the texture is returned directly and the callback is never called. On a
		/// miss it returns null and the callback fires when the download ends.
		/// </summary>
		public Texture2D LoadTexSync (string path, System.Action<Texture2D> callback) {
			Texture2D t = GetTexture(path);
			if (t != null)
				return t;

            TaskInfo taskInfo;
            // For a path already downloading, the callback joins the running task and no second
            // download starts.
            if(_taskStatus.TryGetValue(path, out taskInfo)) {
                taskInfo.callback += callback;
                return null;
            }

            taskInfo = new TaskInfo();
            taskInfo.path = path;
            taskInfo.callback += callback;
            _taskStatus[path] = taskInfo;

            StartCoroutine(LoadTextureCoroutine(taskInfo));
			return null;
		}

		IEnumerator LoadTextureCoroutine (TaskInfo taskInfo) {
			var www = new WWW(taskInfo.path);
            www.threadPriority = ThreadPriority.Low;
            taskInfo.www = www;

			yield return www;

			// The texture is cached before the callbacks run, so a callback that calls GetTexture
			// for this path already finds it.
			_texMap[taskInfo.path] = www.texture;
            if(taskInfo.callback != null) {
                taskInfo.callback(_texMap[taskInfo.path]);
            }
            // The task is removed only after the callbacks run. A later request for the path then
            // hits the cache instead of starting a new download.
            _taskStatus.Remove(taskInfo.path);
            www.Dispose();
		}
	}

}
