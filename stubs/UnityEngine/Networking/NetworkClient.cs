// Stand-in for UNET (UnityEngine.Networking): NetworkClient, a real TCP client.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // Frame on the wire, both ways, little-endian: [ushort payload length][short msgType][payload].
    // Connecting and reading happen on background threads; what they produce (Connect when
    // connected, Error with the socket error code as an int when the connect fails, Disconnect when
    // an open connection is lost, and received frames) is queued and handed to the registered
    // handlers on the caller's (main) thread the next time the game uses the client: isConnected,
    // Send, Connect, RegisterHandler or Disconnect.
    public class NetworkClient
    {
        readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        readonly ConcurrentQueue<(int Generation, short Type, byte[] Payload)> inbox = new ConcurrentQueue<(int, short, byte[])>();
        TcpClient tcp;
        NetworkStream stream;
        volatile bool connected;
        volatile int generation;

        public bool isConnected
        {
            get
            {
                Dispatch();
                return connected;
            }
        }

        public void Connect(string serverIp, int serverPort)
        {
            Dispatch();
            Close();
            int gen = generation;
            TcpClient client = new TcpClient();
            tcp = client;
            client.ConnectAsync(serverIp, serverPort).ContinueWith(t =>
            {
                if (gen != generation)
                {
                    return;
                }
                if (t.IsFaulted)
                {
                    SocketException e = t.Exception.GetBaseException() as SocketException;
                    NetworkWriter w = new NetworkWriter();
                    w.Write(e != null ? (int)e.SocketErrorCode : (int)SocketError.SocketError);
                    inbox.Enqueue((gen, MsgType.Error, w.ToArray()));
                    return;
                }
                stream = client.GetStream();
                connected = true;
                inbox.Enqueue((gen, MsgType.Connect, new byte[0]));
                Task.Run(() => ReadLoop(client.GetStream(), gen));
            });
        }

        void ReadLoop(NetworkStream from, int gen)
        {
            try
            {
                byte[] header = new byte[4];
                while (true)
                {
                    ReadExactly(from, header);
                    byte[] payload = new byte[BitConverter.ToUInt16(header, 0)];
                    ReadExactly(from, payload);
                    inbox.Enqueue((gen, BitConverter.ToInt16(header, 2), payload));
                }
            }
            catch (Exception)
            {
                Lost(gen);
            }
        }

        static void ReadExactly(NetworkStream from, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = from.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }

        void Lost(int gen)
        {
            if (gen == generation && connected)
            {
                connected = false;
                inbox.Enqueue((gen, MsgType.Disconnect, new byte[0]));
            }
        }

        public bool Send(short msgType, MessageBase msg)
        {
            Dispatch();
            if (!connected)
            {
                return false;
            }
            NetworkWriter payload = new NetworkWriter();
            msg.Serialize(payload);
            byte[] body = payload.ToArray();
            if (body.Length > ushort.MaxValue)
            {
                return false;
            }
            NetworkWriter frame = new NetworkWriter();
            frame.Write((ushort)body.Length);
            frame.Write(msgType);
            frame.Write(body, body.Length);
            try
            {
                byte[] bytes = frame.ToArray();
                stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception)
            {
                Lost(generation);
                return false;
            }
        }

        void Close()
        {
            generation++;
            connected = false;
            if (tcp != null)
            {
                tcp.Close();
            }
            tcp = null;
            stream = null;
        }

        void Dispatch()
        {
            (int Generation, short Type, byte[] Payload) item;
            while (inbox.TryDequeue(out item))
            {
                NetworkMessageDelegate handler;
                if (item.Generation == generation && handlers.TryGetValue(item.Type, out handler))
                {
                    handler(new NetworkMessage { msgType = item.Type, reader = new NetworkReader(item.Payload) });
                }
            }
        }
    }
}
