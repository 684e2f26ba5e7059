/*
 * A stand-in for the game's leaderboard server (not the real one): a small HTTP server on 127.0.0.1
 * that keeps, in memory, the entries posted to /mobile/data-post.php and returns them from
 * /mobile/classic-get.php (Mode 0) and /mobile/express-get.php (Mode 1) best score first, as
 * "name:score:wave:duration:difficulty:" per entry, the format EleLeaderBoard.GetEntryListFromString
 * reads. /mobile/update.php only answers. Port: the LEADERBOARD_PORT setting (default 8765).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs {
	/// <summary>
	/// Each connection is accepted on a background thread and served on its own task, answering one
	/// request and then closing. The request head is read byte by byte up to the blank line, and
	/// the body is read up to Content-Length bytes. Both adding and listing lock the shared entry
	/// list, because the tasks can run at the same time.
	/// </summary>
	public class LeaderboardServer {
		public class Entry { public string name; public int score, wave, duration, diff, mode; }

		private readonly List<Entry> entries=new List<Entry>();
		private readonly TcpListener listener;
		private volatile bool running;

		/// <summary>Port 0 picks a free port; Port then tells which.</summary>
		public LeaderboardServer(int port){ listener=new TcpListener(IPAddress.Loopback, port); }
		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public LeaderboardServer Start(){
			listener.Start();
			running=true;
			new Thread(AcceptLoop){ IsBackground=true }.Start();
			return this;
		}
		public void Stop(){ running=false; listener.Stop(); }

		private void AcceptLoop(){
			while(running){
				TcpClient client;
				try{ client=listener.AcceptTcpClient(); } catch(Exception){ return; }
				Task.Run(()=>Serve(client));
			}
		}

		private void Serve(TcpClient client){
			using(client){
				try{
					NetworkStream stream=client.GetStream();
					string head=ReadHead(stream);
					if(head==null) return;
					string[] lines=head.Split("\r\n");
					string[] request=lines[0].Split(' ');
					int length=0;
					foreach(string line in lines)
						if(line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length=int.Parse(line.Substring(15).Trim());
					byte[] body=new byte[length];
					for(int read=0; read<length; ){ int n=stream.Read(body, read, length-read); if(n<=0) break; read+=n; }
					string path=request.Length>1 ? request[1].Split('?')[0] : "/";
					int status=200;
					string answer=Answer(path, Encoding.UTF8.GetString(body), ref status);
					byte[] bytes=Encoding.UTF8.GetBytes(answer);
					string reply="HTTP/1.1 "+status+(status==200 ? " OK" : " Not Found")+"\r\nContent-Type: text/plain\r\nContent-Length: "+bytes.Length+"\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(reply));
					stream.Write(bytes);
				}
				catch(Exception e){ Console.Error.WriteLine("leaderboard: "+e.Message); }
			}
		}

		private static string ReadHead(NetworkStream stream){
			var sb=new StringBuilder();
			int b;
			while((b=stream.ReadByte())>=0){
				sb.Append((char)b);
				if(sb.Length>=4 && sb.ToString(sb.Length-4, 4)=="\r\n\r\n") return sb.ToString(0, sb.Length-4);
			}
			return null;
		}

		private string Answer(string path, string body, ref int status){
			if(path=="/mobile/data-post.php"){
				Dictionary<string, string> form=ParseForm(body);
				// ':' separates fields and newlines are dropped by the reader, so neither may stand in a name.
				string name=Get(form, "Name").Replace(":", " ").Replace("\n", " ").Replace("\r", " ");
				var entry=new Entry{ name=name, score=Int(form, "Score"), wave=Int(form, "Wave"), duration=Int(form, "Duration"), diff=Int(form, "Difficulty"), mode=Int(form, "Mode") };
				lock(entries) entries.Add(entry);
				Console.WriteLine("leaderboard: stored "+name+" "+entry.score+" (mode "+entry.mode+")");
				return "ok";
			}
			if(path=="/mobile/update.php") return "ok";
			if(path=="/mobile/classic-get.php") return List(0);
			if(path=="/mobile/express-get.php") return List(1);
			status=404;
			return "not found";
		}

		public string List(int mode){
			var sb=new StringBuilder();
			lock(entries)
				foreach(Entry e in entries.Where(x=>x.mode==mode).OrderByDescending(x=>x.score))
					sb.Append(e.name+":"+e.score+":"+e.wave+":"+e.duration+":"+e.diff+":");
			return sb.ToString();
		}

		private static Dictionary<string, string> ParseForm(string body){
			var form=new Dictionary<string, string>();
			foreach(string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)){
				string[] kv=pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])]=kv.Length>1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
			}
			return form;
		}
		private static string Get(Dictionary<string, string> form, string key){ return form.TryGetValue(key, out string v) ? v : string.Empty; }
		private static int Int(Dictionary<string, string> form, string key){ int.TryParse(Get(form, key), out int v); return v; }

		public static void Main(){
			string setting=Environment.GetEnvironmentVariable("LEADERBOARD_PORT");
			int port=string.IsNullOrEmpty(setting) ? 8765 : int.Parse(setting);
			var server=new LeaderboardServer(port).Start();
			Console.WriteLine("Leaderboard stand-in on http://127.0.0.1:"+server.Port+"/mobile/ (Ctrl+C stops)");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
