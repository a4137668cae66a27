/*
 * Runs a TCP server that accepts connections on one background thread and starts a further
 * background thread for each accepted client. Each client thread reads up to 4096 bytes at a time
 * and raises OnReceived with a copy of each chunk, so every event handler runs on a worker thread.
 * ClientList is shared by these threads and is guarded by locking the list itself. StopListen
 * stops the listener, which ends the accept loop, and closes every listed client, which ends their
 * read loops.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace THSharing
{
    public delegate void OnCONNECTED(TcpClient _tcpclient);
    public delegate void OnRECEIVED(TcpClient _tcpclient, byte[] _bytesMsg, int _length);
    public delegate void OnDISCONNECTED(string _ipport);

    /// <summary>
    /// TCP服务端：监听端口，接受多个客户端，每个客户端单独线程接收数据并触发事件
    /// </summary>
    public class C_TCPServer
    {
        private readonly TcpListener m_Listener;
        public List<TcpClient> ClientList = new List<TcpClient>();
        public event OnCONNECTED OnConnected;
        public event OnRECEIVED OnReceived;
        public event OnDISCONNECTED OnDisconnected;

        public C_TCPServer(string ip, int port)
        {
            // IPAddress.Parse throws on text that is not an IP address, so a bad address fails
            // here rather than in StartListen.
            m_Listener = new TcpListener(IPAddress.Parse(ip), port);
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public void StartListen()
        {
            m_Listener.Start();
            Thread th = new Thread(AcceptClients);
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// 停止监听并断开所有客户端
        /// </summary>
        public void StopListen()
        {
            m_Listener.Stop();
            lock (ClientList)
            {
                foreach (TcpClient client in ClientList)
                    client.Close();
                ClientList.Clear();
            }
        }

        private void AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch
                {
                    // Any accept failure ends this thread for good, including the one raised when
                    // StopListen stops the listener; only a new StartListen call starts accepting
                    // again.
                    return;
                }
                lock (ClientList)
                    ClientList.Add(client);
                OnConnected?.Invoke(client);
                Thread th = new Thread(() => ReceiveData(client));
                th.IsBackground = true;
                th.Start();
            }
        }

        private void ReceiveData(TcpClient client)
        {
            string ipport = "";
            byte[] buffer = new byte[4096];
            try
            {
                ipport = client.Client.RemoteEndPoint.ToString();   //客户端可能已被StopListen关闭或已断开
                NetworkStream stream = client.GetStream();
                int length;
                // Read returns 0 when the peer closes the connection cleanly, which ends the loop;
                // a reset, or a socket closed by StopListen, throws instead and lands in the empty
                // catch.
                while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[length];
                    // Each chunk gets its own array so a handler may keep it while buffer is
                    // reused by the next read; length always equals data.Length.
                    System.Array.Copy(buffer, data, length);
                    OnReceived?.Invoke(client, data, length);
                }
            }
            catch
            {
            }
            lock (ClientList)
                ClientList.Remove(client);
            client.Close();
            // Fires both for peer disconnects and for clients closed by StopListen, with the
            // endpoint text read before the loop, or an empty string if reading it already failed.
            OnDisconnected?.Invoke(ipport);
        }
    }
}
