/*
 * Tests IniAPI reading and writing on temporary files, and C_TCPServer from THSharing serving two
 * clients at once, without the form. The INI test checks defaults, trimming of spaces, in-place
 * updates, added keys and sections, and creating a file. The TCP test counts connect, receive and
 * disconnect callbacks under a lock and waits for them with App.Wait.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using INIAPI;
using THSharing;
using Xunit;

namespace DALSAREX.Tests
{
    public class IniAndTcpTests
    {
        [Fact]
        public void IniMissingKeyGivesTheDefaultAndAWriteKeepsTheRest()
        {
            string file = Path.GetTempFileName();
            // "y = 2" must read as "2", so spaces around '=' are dropped.
            File.WriteAllText(file, "[A]\nx=1\ny = 2\n\n[B]\nz=3\n");
            Assert.Equal("dflt", IniAPI.INIGetStringValue(file, "A", "missing", "dflt"));
            // A missing section gives the default, as a missing key does.
            Assert.Equal("dflt", IniAPI.INIGetStringValue(file, "C", "x", "dflt"));
            Assert.Equal("2", IniAPI.INIGetStringValue(file, "A", "y", null));

            // These writes update a key, add a key and add a new section. The checks below show
            // the other keys stay unchanged and that w goes only into A.
            IniAPI.INIWriteValue(file, "A", "y", "20");
            IniAPI.INIWriteValue(file, "A", "w", "4");
            IniAPI.INIWriteValue(file, "C", "v", "5");
            Assert.Equal("1", IniAPI.INIGetStringValue(file, "A", "x", null));
            Assert.Equal("20", IniAPI.INIGetStringValue(file, "A", "y", null));
            Assert.Equal("4", IniAPI.INIGetStringValue(file, "A", "w", null));
            Assert.Null(IniAPI.INIGetStringValue(file, "B", "w", null));
            Assert.Equal("3", IniAPI.INIGetStringValue(file, "B", "z", null));
            Assert.Equal("5", IniAPI.INIGetStringValue(file, "C", "v", null));
            File.Delete(file);

            // The file was deleted just before, so this write must create it.
            IniAPI.INIWriteValue(file, "New", "k", "v");
            Assert.Equal("v", IniAPI.INIGetStringValue(file, "New", "k", null));
            File.Delete(file);
        }

        [Fact]
        public void TcpServerServesTwoClientsAtOnce()
        {
            // Binding to port 0 picks a free port, which is released and then given to the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new C_TCPServer("127.0.0.1", port);
            var received = new List<string>();
            int connected = 0, disconnected = 0;
            // The callbacks may run on other threads, so every counter and the list change under
            // one lock.
            server.OnConnected += c => { lock (received) connected++; };
            server.OnReceived += (c, bytes, n) => { lock (received) received.Add(c.Client.RemoteEndPoint + "=" + Encoding.UTF8.GetString(bytes, 0, n)); };
            server.OnDisconnected += ipport => { lock (received) disconnected++; };
            server.StartListen();

            var a = new TcpClient("127.0.0.1", port);
            var b = new TcpClient("127.0.0.1", port);
            Assert.True(App.Wait(() => server.ClientList.Count == 2 && connected == 2));
            // b sends first, but the checks do not depend on order: each message is keyed by the
            // sender's local endpoint, which the server sees as its remote endpoint.
            b.GetStream().Write(Encoding.UTF8.GetBytes("from b"), 0, 6);
            a.GetStream().Write(Encoding.UTF8.GetBytes("from a"), 0, 6);
            Assert.True(App.Wait(() => { lock (received) return received.Count == 2; }));
            Assert.Contains(a.Client.LocalEndPoint + "=from a", received);
            Assert.Contains(b.Client.LocalEndPoint + "=from b", received);
            a.Close();
            // Closing a must raise exactly one disconnect and remove a from ClientList.
            Assert.True(App.Wait(() => disconnected == 1 && server.ClientList.Count == 1));
            server.StopListen();
            // StopListen must also disconnect b, raising the second disconnect.
            Assert.True(App.Wait(() => disconnected == 2));
            b.Close();
        }
    }
}
