// Stand-in for the BestHTTP plug-in's response (BestHTTP.HTTPResponse): not BestHTTP.
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		public int StatusCode { get; }
		public byte[] Data { get; }
		public string DataAsText => Encoding.UTF8.GetString(Data);

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}
	}
}
