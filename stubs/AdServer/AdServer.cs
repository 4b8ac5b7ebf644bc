// Stand-in for the house-ad server: serves the files of a folder on a loopback port, the ad description
// (ad.json) for "/". The game reaches it through HTTP_PROXY, so requests name the ad host.
// Usage: AdServer PORT FOLDER
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class AdServer
{
	public static void Main(string[] args)
	{
		var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		while (true)
		{
			using var client = listener.AcceptTcpClient();
			var stream = client.GetStream();
			var reader = new StreamReader(stream);
			string target = reader.ReadLine()?.Split(' ')[1] ?? "/";
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string path = new Uri(new Uri("http://localhost"), target).AbsolutePath;
			string file = Path.Combine(args[1], path == "/" ? "ad.json" : path.TrimStart('/'));
			bool found = File.Exists(file);
			byte[] body = found ? File.ReadAllBytes(file) : new byte[0];
			stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		}
	}
}
