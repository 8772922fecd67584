// Stand-in for the portal, the operator's server, which is not here. A small working replacement
// on HttpListener that serves one entity's files from a folder and answers only the requests that
// Transceiver and FileDownloader send (see shared/PORTAL.md and README.md):
//   <root>/IFN515, IFN598, IFN548  files waiting for download, one folder per message type
//   <root>/Inbox, <root>/CSV        inbox notices and CSV files waiting
//   <root>/Delivered/<folder>       where a file goes once it is acknowledged
// Every reply ends with the four characters "0x1A"; a refusal is a text whose first line holds
// "Transient Error" and the reason. The sign-in answer is a stand-in that checks no user.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Portal
{
    public class PortalServer
    {
        private static readonly string[] MessageTypes = { "IFN515", "IFN598", "IFN548" };
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private Thread thread;

        public PortalServer(int port, string root)
        {
            this.root = root;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            foreach (string folder in MessageTypes.Concat(new[] { "Inbox", "CSV" }))
                Directory.CreateDirectory(Path.Combine(root, folder));
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was closed
                }
                byte[] reply;
                try
                {
                    reply = Answer(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Split(';'));
                }
                catch (Exception e)
                {
                    reply = Refusal(e.Message);
                }
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        private byte[] Answer(string[] fields)
        {
            switch (fields[0])
            {
                case "/download":
                    return Download(fields);
                case "/inbox":
                    return Inbox();
                case "/csv":
                    return Csv(fields.Length > 1 && fields[1] == "Ack");
                case "/ticker":
                    return Text(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                case "/login":
                    return Text("Login accepted");
            }
            return Refusal("Unknown request");
        }

        // /download;Type;code;etype;ticks;msgType;auto      list
        // /download;Type;code;etype;ticks;name;msgType      file and envelope
        // /download;Type;entityId;etype;ticks;auto          count
        // /download;Type;code;etype;name;msgType            acknowledgement
        private byte[] Download(string[] fields)
        {
            string last = fields[fields.Length - 1];
            bool flag = last == "0" || last == "1";
            if (fields.Length == 7 && flag)
                return List(fields[5], long.Parse(fields[4]));
            if (fields.Length == 7)
                return FileData(fields[6], fields[5], fields[2]);
            if (fields.Length == 6 && flag)
                return Text(MessageTypes.Sum(type => Directory.GetFiles(Folder(type)).Length).ToString());
            if (fields.Length == 6)
                return Acknowledge(fields[5], fields[4]);
            return Refusal("Unknown request");
        }

        private byte[] List(string messageType, long since)
        {
            string[] lines = Directory.GetFiles(Folder(messageType)).OrderBy(file => file, StringComparer.Ordinal)
                .Select(file => new { Name = Path.GetFileName(file), Ticks = File.GetLastWriteTime(file).Ticks })
                .Where(file => file.Ticks >= since)
                .Select(file => file.Ticks + "|" + file.Name).ToArray();
            return lines.Length == 0 ? Refusal("No Files") : Text(string.Join(Environment.NewLine, lines));
        }

        private byte[] FileData(string messageType, string name, string entity)
        {
            string path = FilePath(messageType, name);
            byte[] data = File.ReadAllBytes(path);
            byte[] envelope = Encoding.ASCII.GetBytes(string.Join(Environment.NewLine,
                "Name: " + name, "Type: " + messageType, "Entity: " + entity, "Size: " + data.Length,
                "Time: " + File.GetLastWriteTime(path).ToString("yyyy-MM-dd HH:mm:ss")));
            return Concat(BitConverter.GetBytes((long)data.Length), BitConverter.GetBytes((long)envelope.Length), data, envelope, Text(""));
        }

        private byte[] Acknowledge(string messageType, string name)
        {
            Deliver(FilePath(messageType, name), messageType);
            return Text("Acknowledged");
        }

        private byte[] Inbox()
        {
            string[] notices = Directory.GetFiles(Folder("Inbox")).OrderBy(file => file, StringComparer.Ordinal).ToArray();
            if (notices.Length == 0)
                return Refusal("No Files");
            byte[] text = Encoding.ASCII.GetBytes(string.Join(Environment.NewLine, notices.Select(File.ReadAllText))
                + "##" + notices.Length + " notices " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            foreach (string notice in notices)
                Deliver(notice, "Inbox");
            return Concat(BitConverter.GetBytes((long)text.Length), text, Text(""));
        }

        private byte[] Csv(bool acknowledge)
        {
            string oldest = Directory.GetFiles(Folder("CSV")).OrderBy(File.GetLastWriteTime)
                .ThenBy(file => file, StringComparer.Ordinal).FirstOrDefault();
            if (oldest == null)
                return Refusal("No Files");
            byte[] data = acknowledge ? Encoding.ASCII.GetBytes("Acknowledged") : File.ReadAllBytes(oldest);
            if (acknowledge)
                Deliver(oldest, "CSV");
            return Concat(BitConverter.GetBytes((long)data.Length), data, Text(""));
        }

        private void Deliver(string path, string folder)
        {
            string target = Path.Combine(root, "Delivered", folder, Path.GetFileName(path));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target))
                File.Delete(target);
            File.Move(path, target);
        }

        private string Folder(string messageType)
        {
            if (!MessageTypes.Contains(messageType) && messageType != "Inbox" && messageType != "CSV")
                throw new ArgumentException("Unknown message type " + messageType);
            return Path.Combine(root, messageType);
        }

        private string FilePath(string messageType, string name)
        {
            string path = Path.Combine(Folder(messageType), name);
            if (Path.GetFileName(path) != name || name == ".." || !File.Exists(path))
                throw new FileNotFoundException("File not found " + name);
            return path;
        }

        private static byte[] Text(string text)
        {
            return Encoding.ASCII.GetBytes(text + "0x1A");
        }

        private static byte[] Refusal(string reason)
        {
            return Text("Transient Error : " + reason + Environment.NewLine);
        }

        private static byte[] Concat(params byte[][] parts)
        {
            return parts.SelectMany(part => part).ToArray();
        }
    }

    public static class Program
    {
        /// <summary>Portal.exe PORT ROOT: serves ROOT on 127.0.0.1:PORT until Enter.</summary>
        public static void Main(string[] args)
        {
            PortalServer server = new PortalServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Portal stand-in on http://127.0.0.1:" + args[0] + "/ serving " + args[1] + ". Press Enter to stop.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
