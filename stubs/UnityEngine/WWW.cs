// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP POST of the form's fields, url-encoded.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's WWW, isDone is internal here and threadPriority is never read. The POST
	/// starts on a pool thread as soon as the object is built.
	/// </summary>
	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient();
		readonly Task<HttpResponseMessage> request;
		public ThreadPriority threadPriority = ThreadPriority.Normal;

		public WWW(string url, WWWForm form) {
			request = Task.Run(() => client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
		}

		internal bool isDone { get { return request.IsCompleted; } }

		public string error {
			get {
				if(!request.IsCompleted) {
					return null;
				}
				if(request.IsFaulted) {
					return request.Exception.GetBaseException().Message;
				}
				HttpResponseMessage response = request.Result;
				return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}
	}
}
