// Stand-in for the remote chat service: starts the server on 127.0.0.1 at the given port and keeps it running.
using System;
using System.Threading;

namespace ChatService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new ChatServer(int.Parse(args[0]));
            Console.WriteLine("Chat service stand-in; OPENAI_API_URL_FORMAT=" + server.UrlFormat);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
