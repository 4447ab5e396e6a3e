namespace PlayerIOClient.Internal {
	using System;
	using System.Collections.Generic;

	class GameFS : PlayerIOClient.GameFS {
        private PlayerIOChannel channel;
        private string gameId;
        private static Dictionary<string, UrlMap> urlMaps;

        public GameFS(PlayerIOChannel channel, string gameId) {
            this.channel = channel;
            this.gameId = gameId;
        }

        public override string GetUrl(string path, bool secure)
        {
            validatePath(path);
            UrlMap map = null;
            lock (typeof(GameFS))
            {
                if (urlMaps != null) urlMaps.TryGetValue(gameId, out map);
            }
            if (map != null)
            {
                return map.GetUrl(path, secure);
            }
            else
            {
                return (secure ? "https" : "http") + "://r.playerio.com/r/" + gameId + path;
            }
        }

        private void validatePath(string path)
        {
            if (!path.StartsWith("/")) throw new PlayerIOError(ErrorCode.GeneralError, "The path given to GameFS.GetUrl(path) must start with a slash, like: '/myfile.swf' or '/folder/file.jpg'");
        }

        internal static void SetMap(string gameId, string map)
        {
            // Shared across all instances, so writes and the reads in GetUrl are serialized.
            lock (typeof(GameFS))
            {
                if (urlMaps == null) urlMaps = new Dictionary<string, UrlMap>();
                // Assigning by key lets a later SetMap for the same game replace the earlier map.
                urlMaps[gameId] = new UrlMap(map);
            }
        }

		private class UrlMap {
			private string baseUrl;
			private string secureBaseUrl;
			private Dictionary<string, string> map;

			public UrlMap(string redirectMap) {
				// The map string holds pipe-separated key/value pairs: reserved keys set the plain
				// or secure base URL, and any other key maps a path to its redirect. An odd
				// trailing item is skipped. For example, "cdnmap|B|/a.png|v2.png" sets baseUrl to
				// "B" and maps "/a.png" to "v2.png".
				string[] items = (redirectMap ?? "").Split('|');
				map = new Dictionary<string, string>(items.Length / 2);
				for (int i = 0; i + 1 < items.Length; i += 2) {
					switch (items[i]) {
					case "alltoredirect":
					case "cdnmap":
						baseUrl = items[i + 1];
						continue;
					case "alltoredirectsecure":
					case "cdnmapsecure":
						secureBaseUrl = items[i + 1];
						continue;
					}
					map[items[i]] = items[i + 1];
				}
			}

			public string GetUrl(string path, bool secure) {
				if (map == null) {
					return (secure ? secureBaseUrl : baseUrl) + path;
				}
				string redirect;
				// A mapped path gets its redirect appended to the base URL, and an unmapped one
				// keeps its own path, so "/a.png" gives "Bv2.png".
				if (map.TryGetValue(path, out redirect)) {
					return (secure ? secureBaseUrl : baseUrl) + redirect;
				}
				return (secure ? secureBaseUrl : baseUrl) + path;
			}
		}
	}
}
