// Stand-in for an Omron PLC, a device that is not rebuilt here: a UDP server on 127.0.0.1 that keeps word
// memory per area (DM, CIO, WR, HR, AR) and answers FINS Memory Area Read (01 01) and Write (01 02) for
// words and bits. Nothing else of a PLC is there.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs
{
    public class OmronPlcStandIn : IDisposable
    {
        private readonly UdpClient udp;
        // Keyed by word area code; a bit area code is 0x80 less.
        private readonly Dictionary<byte, ushort[]> memory = new Dictionary<byte, ushort[]>();

        /// <summary>
        /// Listens on the port given, or on a free one when it is 0; Port reports which.
        /// </summary>
        public OmronPlcStandIn(int port = 0)
        {
            foreach (byte area in new byte[] { 0x82, 0xB0, 0xB1, 0xB2, 0xB3 })
            {
                memory[area] = new ushort[65536];
            }
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

        public void Dispose()
        {
            udp.Dispose();
        }

        private void Serve()
        {
            while (true)
            {
                try
                {
                    IPEndPoint client = null;
                    byte[] answer = Answer(udp.Receive(ref client));
                    udp.Send(answer, answer.Length, client);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    // A malformed request gets no answer; a socket closed by Dispose ends the loop on the next pass.
                }
            }
        }

        private byte[] Answer(byte[] request)
        {
            // Response header: destination and source swapped, the same SID, the command, then the end code.
            var answer = new List<byte> { 0xC0, 0, 0x02, request[6], request[7], request[8], request[3], request[4], request[5],
                request[9], request[10], request[11], 0, 0 };
            bool write = request[11] == 0x02;
            bool bit = request[12] < 0x80;
            int word = request[13] << 8 | request[14], start = word * 16 + request[15], count = request[16] << 8 | request[17];
            if (request[10] != 0x01 || (request[11] != 0x01 && !write))
            {
                answer[12] = 0x04; // command not supported
                return answer.ToArray();
            }
            if (!memory.TryGetValue((byte)(request[12] | 0x80), out ushort[] area))
            {
                answer[12] = 0x11; // no such area
                answer[13] = 0x01;
                return answer.ToArray();
            }
            if ((bit ? (start + count + 15) / 16 : word + count) > area.Length)
            {
                answer[12] = 0x11; // address range exceeded
                answer[13] = 0x03;
                return answer.ToArray();
            }
            for (int i = 0; i < count; i++)
            {
                int b = start + i;
                if (bit && write)
                {
                    area[b >> 4] = (ushort)(request[18 + i] != 0 ? area[b >> 4] | 1 << (b & 15) : area[b >> 4] & ~(1 << (b & 15)));
                }
                else if (bit)
                {
                    answer.Add((byte)(area[b >> 4] >> (b & 15) & 1));
                }
                else if (write)
                {
                    area[word + i] = (ushort)(request[18 + 2 * i] << 8 | request[19 + 2 * i]);
                }
                else
                {
                    answer.Add((byte)(area[word + i] >> 8));
                    answer.Add((byte)area[word + i]);
                }
            }
            return answer.ToArray();
        }
    }
}
