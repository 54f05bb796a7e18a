// Stand-in for the Unity engine (not the engine itself): WWWForm, the fields and files of a form POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	// As Unity does: url-encoded while the form holds only text fields, multipart/form-data once
	// it holds binary data.
	public class WWWForm
	{
		class Part
		{
			public string name;
			public byte[] contents;
			public string fileName;
			public string mimeType;
		}

		readonly List<Part> parts = new List<Part>();
		readonly string boundary = Guid.NewGuid().ToString("N");
		bool containsFiles;

		public void AddField(string fieldName, string value)
		{
			parts.Add(new Part { name = fieldName, contents = Encoding.UTF8.GetBytes(value ?? ""), mimeType = "text/plain; charset=\"utf-8\"" });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			containsFiles = true;
			// A null file name leaves the filename out of the part's header in this stub, where
			// Unity names the file after the field with ".dat".
			parts.Add(new Part { name = fieldName, contents = contents ?? new byte[0], fileName = fileName, mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				if (containsFiles)
					h["Content-Type"] = "multipart/form-data; boundary=\"" + boundary + "\"";
				else
					h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		// The body of the request.
		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				if (containsFiles)
				{
					foreach (Part p in parts)
					{
						string head = "--" + boundary + "\r\n"
							+ "Content-Type: " + p.mimeType + "\r\n"
							+ "Content-disposition: form-data; name=\"" + p.name + "\""
							+ (p.fileName != null ? "; filename=\"" + p.fileName + "\"" : "") + "\r\n\r\n";
						Write(body, Encoding.UTF8.GetBytes(head));
						Write(body, p.contents);
						Write(body, Encoding.UTF8.GetBytes("\r\n"));
					}
					Write(body, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
				}
				else
				{
					for (int i = 0; i < parts.Count; i++)
					{
						string pair = (i > 0 ? "&" : "") + WebUtility.UrlEncode(parts[i].name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(parts[i].contents));
						Write(body, Encoding.ASCII.GetBytes(pair));
					}
				}
				return body.ToArray();
			}
		}

		static void Write(MemoryStream stream, byte[] bytes) { stream.Write(bytes, 0, bytes.Length); }
	}
}
