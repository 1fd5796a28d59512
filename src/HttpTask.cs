/*
 * Blocking HTTP helpers wrapped in Task.Run so callers get a Task instead of waiting. get reads
 * the whole response body as UTF-8 text. download streams the body to a file in 4096-byte chunks
 * and returns the file path. Exceptions end up in a faulted task.
 */
using UnityEngine;
using System.Net;
using System.Threading.Tasks;
using System.IO;

public class HttpTask {

	public static Task<string> get_async(string url) {
		return Task.Run(()=>{
			return get(url);
		});
	}

	static string get(string url) {
		HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
		WebResponse response = request.GetResponse();
		Stream data = response.GetResponseStream();
		using(StreamReader stream_reader = new StreamReader(data, System.Text.Encoding.UTF8)) {
			return stream_reader.ReadToEnd();
		}
	}

	public static Task<string> download_async(string url, string file_path) {
		return Task.Run(()=>{
			return download(url, file_path);
		});
	}

	static string download(string url, string file_path) {
		WebRequest request = WebRequest.Create(url);
		WebResponse response = request.GetResponse();

		byte[] buffer = new byte[4096];

		using(Stream input = response.GetResponseStream()) {
			using(Stream output = File.Create(file_path))
			{
				int count;
				do
				{
					count = input.Read(buffer, 0, buffer.Length);
					// The final read returns 0, writes nothing and ends the loop.
					output.Write(buffer, 0, count);
				} while (count != 0);
			}
		}

		return file_path;

	}



}
