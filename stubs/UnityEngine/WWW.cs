// Stand-in for the Unity engine: WWW and WWWForm, doing real HTTP. A request is finished within
// the frame it was made in: the constructor waits for the reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> pFields_ = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string>> pFiles_ = new List<Tuple<string, byte[], string>>();

		public void AddField(string fieldName, string value) { pFields_.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { pFiles_.Add(Tuple.Create(fieldName, contents, fileName)); }

		/// A url-encoded form, or a multipart one when it carries binary data, as Unity sends them.
		internal HttpContent content()
		{
			if (pFiles_.Count == 0) return new FormUrlEncodedContent(pFields_);
			MultipartFormDataContent pMultipart = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> p in pFields_) pMultipart.Add(new StringContent(p.Value, Encoding.UTF8), p.Key);
			foreach (Tuple<string, byte[], string> f in pFiles_) pMultipart.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
			return pMultipart;
		}
	}

	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient pClient_ = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private readonly string sURL_;
		private byte[] pBytes_ = new byte[0];
		private string sError_;
		private Texture2D pTexture_;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			sURL_ = url;
			if (url.StartsWith("file://"))
			{
				// a file of the phone, such as a picture the gallery handed on
				try { pBytes_ = System.IO.File.ReadAllBytes(url.Substring(7)); }
				catch (System.IO.IOException e) { sError_ = e.Message; }
				return;
			}
			try
			{
				HttpResponseMessage pResponse = form == null ? pClient_.GetAsync(url).Result : pClient_.PostAsync(url, form.content()).Result;
				pBytes_ = pResponse.Content.ReadAsByteArrayAsync().Result;
				if (!pResponse.IsSuccessStatusCode) sError_ = (int)pResponse.StatusCode + " " + pResponse.ReasonPhrase;
			}
			catch (Exception e)
			{
				Exception pInner = e.InnerException ?? e;
				sError_ = pInner is TaskCanceledException ? "Request timeout" : pInner.Message;
			}
		}

		public string url { get { return sURL_; } }
		/// <summary>
		/// Always true here, as the constructor already waited for the reply; in Unity it is false
		/// until the download ends.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return sError_; } }
		public byte[] bytes { get { return pBytes_; } }
		public string text { get { return Encoding.UTF8.GetString(pBytes_); } }

		public Texture2D texture
		{
			get
			{
				// One texture is kept and returned on every read, where Unity makes a new
				// Texture2D each time.
				if (pTexture_ == null)
				{
					pTexture_ = new Texture2D(2, 2);
					pTexture_.LoadImage(pBytes_);
				}
				return pTexture_;
			}
		}

		/// <summary>
		/// Always null here; Unity builds an asset bundle from the downloaded bytes.
		/// </summary>
		public AssetBundle assetBundle { get { return null; } }

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(pBytes_); }

		public void Dispose() { }
	}
}
