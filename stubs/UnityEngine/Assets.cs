// Stand-in for Unity's assets and storage: Texture, Texture2D (with real PNG encoding), Sprite, Resources.Load from
// the Resources folder beside the program, PlayerPrefs kept in a file, WWW and WWWForm over HttpClient and file://,
// and SceneManager with the scenes that the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
		{
			this.width = width;
			this.height = height;
		}

		// Reads the size from PNG bytes; bytes that are no image give Unity's 8x8 texture.
		internal static Texture2D FromBytes(byte[] data, string name)
		{
			// Only PNG is recognised; JPEG bytes, which Unity decodes, also give the 8x8 texture
			// here.
			bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
			var tex = png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
			tex.name = name;
			return tex;
		}

		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		// The screen can be read once the frame is drawn, as in Unity.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			// No pixels are copied even inside the frame; Unity copies the screen rectangle into
			// the texture at destX, destY.
			if (!Engine.mInFrameEnd)
				throw new InvalidOperationException("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
		}
		public void Apply() { }

		// A PNG of the texture's size; pixels are not kept, so it is black.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			byte[] row = new byte[1 + width * 3];
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new MemoryStream();
			WriteInt(ihdr, width); WriteInt(ihdr, height);
			// Colour type 2 is RGB with no alpha channel, also for an RGBA32 texture, which Unity
			// encodes with alpha.
			ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// rect, pivot and pixelsPerUnit are dropped here; Unity keeps them on the sprite.
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public static class Resources
	{
		// Loads Resources/<path>.png from beside the program; null when there is none, as Unity.
		public static T Load<T>(string path) where T : Object
		{
			// Only .png files are found, so other asset types give null here, unlike Unity.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file))
				return null;
			Texture2D tex = Texture2D.FromBytes(File.ReadAllBytes(file), Path.GetFileName(path));
			if (typeof(T) == typeof(Sprite))
				return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) as T;
			return tex as T;
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store sStore;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (sStore == null)
					sStore = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return sStore;
			}
		}

		internal static void Reload() { sStore = null; }

		public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; }
		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }
		public static void DeleteAll() { sStore = new Store(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		internal List<(string field, byte[] data, string fileName)> mFiles = new List<(string, byte[], string)>();
		readonly string mBoundary = Guid.NewGuid().ToString("N");

		// A new dictionary each time, as in Unity: what is added to it is not kept.
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { ["Content-Type"] = Content().Headers.ContentType.ToString() }; } }
		public byte[] data { get { return Content().ReadAsByteArrayAsync().Result; } }

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null) { mFiles.Add((fieldName, contents, fileName)); }

		internal HttpContent Content()
		{
			if (mFiles.Count == 0)
				return new FormUrlEncodedContent(mFields);
			var multi = new MultipartFormDataContent(mBoundary);
			foreach (var f in mFields)
				multi.Add(new StringContent(f.Value), f.Key);
			foreach (var f in mFiles)
				multi.Add(new ByteArrayContent(f.data), f.field, f.fileName ?? f.field);
			return multi;
		}
	}

	// The request is made when the object is created; a coroutine that yields it resumes on the next frame.
	public class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return error == null ? Texture2D.FromBytes(bytes, Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath)) : null; } }

		public WWW(string url) : this(url, HttpMethod.Get, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, HttpMethod.Post, new ByteArrayContent(postData), headers) { }

		public void Dispose() { }

		WWW(string url, HttpMethod method, HttpContent content, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				var request = new HttpRequestMessage(method, uri) { Content = content };
				if (headers != null)
					foreach (var h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
							content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				// The constructor waits for the whole answer, whereas Unity's WWW returns at once
				// and downloads in the background.
				HttpResponseMessage response = sClient.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	/// <summary>
	/// Empty here: Unity's AsyncOperation reports isDone, progress and a completed event.
	/// </summary>
	public class AsyncOperation
	{
	}

	public static class SceneManager
	{
		static readonly List<(string name, Action build)> sScenes = new List<(string, Action)>();
		static Scene sActive = new Scene { name = "", buildIndex = -1 };
		static Scene? sPending;

		// The host registers each scene it can build, in build order.
		public static void Register(string name, Action build)
		{
			sScenes.RemoveAll(s => s.name == name);
			sScenes.Add((name, build));
		}

		public static Scene GetActiveScene() { return sActive; }

		static Scene Resolve(string name)
		{
			int index = sScenes.FindIndex(s => s.name == name);
			return new Scene { name = name, buildIndex = index };
		}

		static Scene Resolve(int index)
		{
			return new Scene { name = index >= 0 && index < sScenes.Count ? sScenes[index].name : "", buildIndex = index };
		}

		// The load takes place at the end of the current frame, as in Unity.
		public static void LoadScene(string name) { sPending = Resolve(name); }
		public static void LoadScene(int buildIndex) { sPending = Resolve(buildIndex); }
		public static AsyncOperation LoadSceneAsync(string name) { LoadScene(name); return new AsyncOperation(); }
		public static AsyncOperation LoadSceneAsync(int buildIndex) { LoadScene(buildIndex); return new AsyncOperation(); }

		internal static void LoadPending()
		{
			if (sPending == null)
				return;
			Scene scene = sPending.Value;
			sPending = null;
			foreach (GameObject root in Engine.mRoots.ToArray())
				if (!root.mKeepOnLoad)
					Engine.DestroyGameObject(root);
			sActive = scene;
			Engine.BeginLoad();
			// An unregistered scene still clears the objects and leaves an empty scene with build
			// index -1 active; Unity logs an error and keeps the current scene.
			if (scene.buildIndex >= 0)
				sScenes[scene.buildIndex].build();
			Engine.EndLoad();
		}

		internal static void Reset()
		{
			sActive = new Scene { name = "", buildIndex = -1 };
			sPending = null;
		}
	}
}
