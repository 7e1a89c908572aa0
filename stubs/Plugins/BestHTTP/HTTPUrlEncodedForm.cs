// Stand-in for the BestHTTP plug-in's url-encoded form (BestHTTP.Forms.HTTPUrlEncodedForm): not BestHTTP.
using System.Collections.Generic;

namespace BestHTTP.Forms
{
	public class HTTPUrlEncodedForm
	{
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
