// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine.dll): file:// URLs read from disk, http:// URLs through HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using StbImageSharp;

namespace UnityEngine {
	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW {
		static HttpClient client = new HttpClient();
		byte[] bytes;
		public string error;

		// A request is answered before the constructor returns, so the coroutine that yields it resumes in the next frame.
		public WWW(string url, WWWForm form = null) {
			try {
				if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) {
					bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				HttpResponseMessage response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int) response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

		public Texture2D texture {
			get {
				ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
				Texture2D t = new Texture2D(image.Width, image.Height);
				Color[] row = new Color[image.Width];
				for (int y = 0; y < image.Height; y++) {
					for (int x = 0; x < image.Width; x++) {
						int i = 4 * ((image.Height - 1 - y) * image.Width + x);
						row[x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
					}
					t.SetPixels(0, y, image.Width, 1, row);
				}
				return t;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
