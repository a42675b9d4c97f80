using System;
using System.Net;
using System.Net.Sockets;

public class NetworkTime {

    /// <summary>
    /// Asks pool.ntp.org for the time. Returns the seconds since 1900, the unit of
    /// adManager.startingTimeNtp, or -1 when no answer comes.
    /// </summary>
    public static long GetNetworkTime()
    {
        try {
            IPAddress[] addresses = Dns.GetHostAddresses("pool.ntp.org");
            byte[] ntpData = new byte[48];
            ntpData[0] = 0x1B;

            using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect(new IPEndPoint(addresses[0], 123));
            socket.ReceiveTimeout = 5000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();

            return (long)((ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43]);
        } catch(Exception) {
            return -1;
        }
    }
}
