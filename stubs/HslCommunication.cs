// Replacement for the HslCommunication library, which no registry here serves: only the members that
// OmronFinsUdp_PLC calls, written from those calls. It sends FINS Memory Area Read (01 01) and Write
// (01 02) commands over UDP; a failed exchange gives IsSuccess false and a default Content, and throws nothing.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace HslCommunication
{
    public class OperateResult
    {
        public bool IsSuccess { get; set; }
    }

    public class OperateResult<T> : OperateResult
    {
        public T Content { get; set; }
    }
}

// OmronFinsUdp_PLC names these two namespaces but uses nothing in them; a namespace needs a type to exist.
namespace HslCommunication.Core.IMessage
{
    internal class NamespaceMarker { }
}

namespace HslCommunication.Core.Net
{
    internal class NamespaceMarker { }
}

namespace HslCommunication.Profinet.Omron
{
    /// <summary>
    /// FINS/UDP client. Each word travels big-endian; 32- and 64-bit values are laid out low word first
    /// (this assumes a little-endian host); a string is ASCII, two characters a word, padded with '\0'.
    /// </summary>
    public class OmronFinsUdp
    {
        // Word area codes; the bit area code of each is 0x80 less.
        private static readonly Dictionary<string, byte> Areas = new Dictionary<string, byte>
        {
            ["D"] = 0x82, ["CIO"] = 0xB0, ["W"] = 0xB1, ["H"] = 0xB2, ["A"] = 0xB3
        };

        private readonly string ip;
        private readonly int port;
        private byte sid;

        public byte DA1 { get; set; }
        public byte SA1 { get; set; }
        public int ReceiveTimeout { get; set; }

        public OmronFinsUdp(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        public OperateResult<bool> ReadBool(string address) => First(ReadBool(address, 1));

        public OperateResult<bool[]> ReadBool(string address, ushort length) => Map(Exchange(address, true, length, null), data => Array.ConvertAll(data, b => b != 0));

        public OperateResult<ushort> ReadUInt16(string address) => First(ReadUInt16(address, 1));
        public OperateResult<ushort[]> ReadUInt16(string address, ushort length) => ReadWords<ushort>(address, length);
        public OperateResult<short> ReadInt16(string address) => First(ReadInt16(address, 1));
        public OperateResult<short[]> ReadInt16(string address, ushort length) => ReadWords<short>(address, length);
        public OperateResult<uint> ReadUInt32(string address) => First(ReadUInt32(address, 1));
        public OperateResult<uint[]> ReadUInt32(string address, ushort length) => ReadWords<uint>(address, length);
        public OperateResult<int> ReadInt32(string address) => First(ReadInt32(address, 1));
        public OperateResult<int[]> ReadInt32(string address, ushort length) => ReadWords<int>(address, length);
        public OperateResult<ulong> ReadUInt64(string address) => First(ReadUInt64(address, 1));
        public OperateResult<ulong[]> ReadUInt64(string address, ushort length) => ReadWords<ulong>(address, length);
        public OperateResult<long> ReadInt64(string address) => First(ReadInt64(address, 1));
        public OperateResult<long[]> ReadInt64(string address, ushort length) => ReadWords<long>(address, length);
        public OperateResult<float> ReadFloat(string address) => First(ReadFloat(address, 1));
        public OperateResult<float[]> ReadFloat(string address, ushort length) => ReadWords<float>(address, length);
        public OperateResult<double> ReadDouble(string address) => First(ReadWords<double>(address, 1));

        /// <summary>
        /// Reads length words as ASCII text, padding included.
        /// </summary>
        public OperateResult<string> ReadString(string address, ushort length) => Map(Exchange(address, false, length, null), Encoding.ASCII.GetString);

        public OperateResult Write(string address, bool value) => Exchange(address, true, 1, new[] { (byte)(value ? 1 : 0) });

        public OperateResult Write(string address, string value)
        {
            byte[] data = Encoding.ASCII.GetBytes(value);
            Array.Resize(ref data, (data.Length + 1) / 2 * 2);
            return Exchange(address, false, (ushort)(data.Length / 2), data);
        }

        public OperateResult Write<T>(string address, T value) where T : unmanaged => Write(address, new[] { value });

        public OperateResult Write<T>(string address, T[] value) where T : unmanaged
        {
            byte[] data = MemoryMarshal.AsBytes(value.AsSpan()).ToArray();
            SwapPairs(data);
            return Exchange(address, false, (ushort)(data.Length / 2), data);
        }

        private OperateResult<T[]> ReadWords<T>(string address, ushort length) where T : unmanaged
        {
            return Map(Exchange(address, false, (ushort)(length * Unsafe.SizeOf<T>() / 2), null), data =>
            {
                SwapPairs(data);
                return MemoryMarshal.Cast<byte, T>(data).ToArray();
            });
        }

        private static OperateResult<T> First<T>(OperateResult<T[]> res) => Map(res, values => values[0]);

        // A failed result stays failed with a default Content; a successful one carries the converted Content.
        private static OperateResult<TOut> Map<TIn, TOut>(OperateResult<TIn> res, Func<TIn, TOut> convert)
        {
            return res.IsSuccess ? new OperateResult<TOut> { IsSuccess = true, Content = convert(res.Content) } : new OperateResult<TOut>();
        }

        // Turns little-endian words into big-endian ones and back.
        private static void SwapPairs(byte[] data)
        {
            for (int i = 0; i + 1 < data.Length; i += 2)
            {
                (data[i], data[i + 1]) = (data[i + 1], data[i]);
            }
        }

        /// <summary>
        /// Reads count words or bits at address when data is null, else writes data there; gives the data
        /// that was read.
        /// </summary>
        private OperateResult<byte[]> Exchange(string address, bool bit, ushort count, byte[] data)
        {
            try
            {
                // Addresses such as D100, D100.5, W10.3, H0, A0, CIO100.
                string prefix = address.StartsWith("CIO", StringComparison.OrdinalIgnoreCase) ? "CIO" : address.Substring(0, 1).ToUpperInvariant();
                string[] parts = address.Substring(prefix.Length).Split('.');
                ushort word = ushort.Parse(parts[0]);
                byte bitNo = parts.Length > 1 ? byte.Parse(parts[1]) : (byte)0;
                byte area = (byte)(Areas[prefix] - (bit ? 0x80 : 0));

                byte[] head = { 0x80, 0, 0x02, 0, DA1, 0, 0, SA1, 0, ++sid, 0x01, (byte)(data == null ? 0x01 : 0x02),
                    area, (byte)(word >> 8), (byte)word, bitNo, (byte)(count >> 8), (byte)count };
                byte[] command = [.. head, .. data ?? []];

                using (var udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = ReceiveTimeout;
                    udp.Connect(ip, port);
                    udp.Send(command, command.Length);
                    IPEndPoint remote = null;
                    byte[] response = udp.Receive(ref remote);
                    int expected = data != null ? 0 : bit ? count : count * 2;
                    if (response.Length != 14 + expected || response[9] != sid || response[12] != 0 || response[13] != 0)
                    {
                        return new OperateResult<byte[]>();
                    }
                    return new OperateResult<byte[]> { IsSuccess = true, Content = response.AsSpan(14).ToArray() };
                }
            }
            catch (Exception)
            {
                return new OperateResult<byte[]>();
            }
        }
    }
}
