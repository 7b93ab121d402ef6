// Stand-in for UNET (UnityEngine.Networking): NetworkClient, a real TCP client.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // Frame on the wire, little-endian: [ushort payload length][short msgType][payload].
    // Connecting and reading happen on background threads; reading only notices when an open
    // connection is lost.
    public class NetworkClient
    {
        TcpClient tcp;
        NetworkStream stream;
        volatile bool connected;
        volatile int generation;

        public bool isConnected => connected;

        public void Connect(string serverIp, int serverPort)
        {
            Close();
            int gen = generation;
            TcpClient client = new TcpClient();
            tcp = client;
            client.ConnectAsync(serverIp, serverPort).ContinueWith(t =>
            {
                if (gen != generation || t.IsFaulted)
                {
                    return;
                }
                stream = client.GetStream();
                connected = true;
                Task.Run(() => ReadLoop(client.GetStream(), gen));
            });
        }

        void ReadLoop(NetworkStream from, int gen)
        {
            try
            {
                byte[] buffer = new byte[4096];
                while (from.Read(buffer, 0, buffer.Length) > 0)
                {
                }
            }
            catch (Exception)
            {
            }
            Lost(gen);
        }

        void Lost(int gen)
        {
            // Losing the connection only clears the flag and no disconnect handler runs, unlike
            // UNET, whose client calls the handler registered for MsgType.Disconnect.
            if (gen == generation && connected)
            {
                connected = false;
            }
        }

        public bool Send(short msgType, MessageBase msg)
        {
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
    }
}
