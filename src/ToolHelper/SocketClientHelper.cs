/*
 * A blocking IPv4 TCP client for one endpoint fixed at construction. ConnectClient connects and
 * reports the outcome through a callback. send writes an ASCII string. Read does a single Receive
 * and decodes it as ASCII. DisConnectClient closes the socket. The same public socket field is
 * used by every method and is replaced only when a connect fails.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ToolHelper
{
    public class SocketClientHelper
    {
        IPAddress ip = null;
        int port = 0;
        /// <summary>
        /// Public, and swapped for a new Socket when ConnectClient fails, so outside references to
        /// the old one can go stale.
        /// </summary>
        public Socket socketClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        public int WaitTimes { get; set; } = 10;
        public SocketClientHelper(IPAddress ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        /// <summary>
        //连接服务器
        /// </summary>

        public void ConnectClient(Action<bool> Resultfunc)
        {
            //创建IP地址和端口号对象
            IPEndPoint iP = new IPEndPoint(ip, port);
            try
            {
                socketClient.Connect(iP);
                // The callback runs synchronously on the caller's thread, and only after Connect
                // has returned.
                Resultfunc(true);
            }
            catch (Exception ex)
            {
                // The callback gets false before the socket is recreated.
                Resultfunc(false);
                // A socket whose Connect failed is closed and not reused; a new one is created so the
                // next ConnectClient call can try again.
                socketClient.Close();
                socketClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
        }
        /// <summary>
        /// 客户端断开服务器
        /// </summary>
        public void DisConnectClient()
        {
            if (socketClient != null)
            {
                if (socketClient.Connected)
                {
                    socketClient.Close();
                }
            }
        }
        /// <summary>
        /// 消息发送
        /// </summary>
        /// <param name="sendStr">发送字符串 ASCII编码格式</param>
        /// <returns></returns>
        public bool send(string sendStr)
        {
            try
            {
                // Encoding.ASCII turns any non-ASCII character into '?'.
                byte[] sendByte = Encoding.ASCII.GetBytes(sendStr);           // 如果发送字符串需要编码转换 顶级编码格式选择ASCII编码格式
                // true means Send returned without an exception. The count of bytes sent is not
                // compared with the input.
                socketClient.Send(sendByte, SocketFlags.None);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 消息读取
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public bool Read(ref string res)
        {
            // A 10 MB buffer is allocated on each call. One Receive returns whatever has arrived,
            // which may be part of a message or several messages.
            byte[] buffer = new byte[1024 * 1024 * 10];  // 定义1024*1024*10字节大小的数据缓冲区  
            int count = -1;
            try
            {
                // Blocks until data arrives or the connection ends, because no receive timeout is
                // set on the socket.
                count = socketClient.Receive(buffer);           //同步接受消息
            }
            catch (Exception ex)
            {
                // After a receive error the socket is closed, so later sends and reads fail until
                // ConnectClient succeeds.
                socketClient.Close();
                return false;
            }
            if (count > 0)
            {
                res = Encoding.ASCII.GetString(buffer, 0, count);
                return true;
            }
            else
            {
                // A count of 0 means the peer closed the connection, so the result is an empty
                // string and false.
                res = "";
                return false;
            }
        }
    }
}
