// Stand-in for the game's servers: one client connection and the wire frame
// (1 byte command, 4 byte little-endian length, UTF-16 JSON), as the client's
// LoginServerClient and AppServerClient read and write it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed class Connection
    {
        private readonly TcpClient _tcp;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();

        internal string LoginName;
        /// <summary>The character this connection plays (the World's own object).</summary>
        internal Character Character;

        internal Connection(TcpClient tcp)
        {
            _tcp = tcp;
            _stream = tcp.GetStream();
        }

        internal IPAddress LocalAddress => ((IPEndPoint)_tcp.Client.LocalEndPoint).Address;

        internal bool TryRead(out CommandEnum cmd, out string json)
        {
            cmd = default;
            json = null;
            var header = new byte[5];
            if (!ReadExactly(header))
                return false;
            cmd = (CommandEnum)header[0];
            var payload = new byte[BitConverter.ToInt32(header, 1)];
            if (!ReadExactly(payload))
                return false;
            json = Encoding.Unicode.GetString(payload);
            return true;
        }

        private bool ReadExactly(byte[] buffer)
        {
            try
            {
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = _stream.Read(buffer, read, buffer.Length - read);
                    if (n <= 0)
                        return false;
                    read += n;
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>Sends one frame in a single write, so that the client never sees a split header.</summary>
        internal void Send(CommandEnum cmd, object data)
        {
            var payload = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(data));
            var frame = new byte[5 + payload.Length];
            frame[0] = (byte)cmd;
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 1);
            payload.CopyTo(frame, 5);
            try
            {
                lock (_writeLock)
                {
                    _stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                Close();
            }
        }

        internal void Close()
        {
            _tcp.Close();
        }
    }
}
