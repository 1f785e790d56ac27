/*
 * Wraps a serial port for request/response exchanges. Connect opens the port with the given line
 * settings and copies ReadTimeOut and WriteTimeOut into it. SendAndRecive writes a frame and polls
 * the port until a reply is collected or ReceiveTimeOut passes with nothing received. DisConnect
 * closes the port. Set the timeout properties before Connect, because changing them later does not
 * affect a port that is already open.
 */
using System;
using System.IO;
using System.Threading;
using System.IO.Ports;
using xktComm.Common;

namespace Obdelor.ConnctionHelper
{
    public class ModbusRTULib
    {
        /// <summary>
        /// Null until Connect runs. SendAndRecive uses it without a check, so Connect must come
        /// first.
        /// </summary>
        private SerialPort ObdeLor;

        //interval time between post node. 发送两个设置参数最小时间间隔
        public int SleepTime { get; set; }
        /// <summary>
        /// 串口连接方法
        /// </summary>
        /// <param name="iBaudRate">波特率</param>
        /// <param name="iportName">串口</param>
        /// <param name="iDataBits"></param>
        /// <param name="iParity">校验位</param>
        /// <param name="istopBits">停止位</param>
        public void Connect(int iBaudRate, string iportName, int iDataBits, Parity iParity, StopBits istopBits)
        {
            // Connecting again closes the earlier port before the field is replaced, so the same
            // port name can be reopened.
            if (ObdeLor != null && ObdeLor.IsOpen)
            {
                ObdeLor.Close();
            }
            ObdeLor = new SerialPort(iportName, iBaudRate, iParity, iDataBits, istopBits);
            // The timeouts are copied only here, which is why the properties must be set before
            // Connect.
            ObdeLor.ReadTimeout = ReadTimeOut;
            ObdeLor.WriteTimeout = WriteTimeOut;
            ObdeLor.Open();
        }

        public int ReadTimeOut { get; set; } = 2000;
        public int WriteTimeOut { get; set; } = 2000;
        /// <summary>
        /// 接收消息总时间
        /// </summary>
        public int ReceiveTimeOut { get; set; } = 2000;

        /// <summary>
        /// 断开连接
        /// </summary>
        public void DisConnect()
        {
            if (ObdeLor != null && ObdeLor.IsOpen)
            {
                ObdeLor.Close();
            }
        }

        /// <summary>
        /// 发送数据，返回发送命令后的串口响应
        /// </summary>
        public bool SendAndRecive(byte[] sendByte, ref byte[] response)
        {
            // The lock is held across the write and the whole receive loop, so two callers cannot
            // interleave their frames or read each other's replies.
            InteractiveLock.Enter();
            try
            {
                //发送字节
                ObdeLor.Write(sendByte, 0, sendByte.Length);
                // Each read takes at most 1024 bytes. Longer replies are gathered over several
                // polls into the memory stream.
                byte[] buffer = new byte[1024];
                MemoryStream ms = new MemoryStream();
                DateTime startTime = DateTime.Now;
                do
                {
                    // SleepTime is the poll interval, and the end of a reply is taken to be the
                    // first poll that finds no bytes waiting. A device that pauses longer than
                    // SleepTime in the middle of a frame has only the part before the pause
                    // returned.
                    Thread.Sleep(SleepTime);
                    if (ObdeLor.BytesToRead >= 1)
                    {
                        int count = ObdeLor.Read(buffer, 0, buffer.Length);
                        ms.Write(buffer, 0, count);
                    }
                    else if (ms.Length > 0)
                    {
                        // Bytes have arrived and no more are waiting: the response is complete.
                        response = ms.ToArray();
                        return true;
                    }
                    else if ((DateTime.Now - startTime).TotalMilliseconds > ReceiveTimeOut)
                    {
                        // The timeout only applies while nothing has arrived. For example, with
                        // ReceiveTimeOut 2000 and SleepTime 50, about 40 empty polls pass before
                        // false is returned, and response keeps its old value.
                        return false;
                    }
                } while (true);
            }
            catch (Exception e)
            {
                // Port errors such as a read or write timeout reach the caller, and the finally
                // block still releases the lock.
                throw;
            }
            finally
            {
                InteractiveLock.Leave();
            }
        }

        /// <summary>
        /// 数据格式化方式
        /// </summary>
        public DataFormat dataFormat { get; set; } = DataFormat.HH_HL_LH_LL;
        /// <summary>
        /// Shared by every SendAndRecive call on this instance.
        /// </summary>
        private SimpleHybirdLock InteractiveLock = new SimpleHybirdLock();
    }
}
