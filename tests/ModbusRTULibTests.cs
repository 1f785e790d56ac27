/*
 * Checks ModbusRTULib against a device simulated on a socat pty pair. One request gets answered. A
 * write on a closed port must throw and free the lock. An unanswered request must return false
 * after about ReceiveTimeOut.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Obdelor.ConnctionHelper;
using Xunit;

public class ModbusRTULibTests
{
    [Fact]
    public async Task SendsAFrameAndCollectsTheAnswerThenTimesOutWhenTheDeviceIsSilent()
    {
        // A pty pair from socat stands in for the serial line and the device on its far end.
        string dir = Directory.CreateTempSubdirectory().FullName;
        using var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/a pty,raw,echo=0,link={dir}/b");
        try
        {
            // socat creates the two links only after it starts, so wait up to 5 s for both before
            // opening them.
            Assert.True(SpinWait.SpinUntil(() => File.Exists($"{dir}/a") && File.Exists($"{dir}/b"), 5000));
            var modbus = new ModbusRTULib { SleepTime = 50 };
            modbus.Connect(9600, $"{dir}/a", 8, Parity.None, StopBits.One);
            using var device = new SerialPort($"{dir}/b", 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 5000 };
            device.Open();
            byte[] request = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x02, 0xC4, 0x0B };
            byte[] answer = { 0x01, 0x03, 0x04, 0x00, 0x0A, 0x00, 0x14, 0xDA, 0x3E };
            // LongRunning gives the blocking device reads their own thread rather than a pool
            // thread.
            var deviceAnswers = Task.Factory.StartNew(() =>
            {
                var received = new byte[request.Length];
                // Read may return fewer bytes than asked for, so loop until the whole request has
                // arrived.
                for (int count = 0; count < received.Length;)
                {
                    count += device.Read(received, count, received.Length - count);
                }
                device.Write(answer, 0, answer.Length);
                return received;
            }, TaskCreationOptions.LongRunning);
            byte[] response = null;

            Assert.True(modbus.SendAndRecive(request, ref response));
            Assert.Equal(request, await deviceAnswers);
            Assert.Equal(answer, response);

            // A write that throws on the closed port must leave the lock, or the next exchange waits forever.
            modbus.DisConnect();
            Assert.Throws<InvalidOperationException>(() => modbus.SendAndRecive(request, ref response));
            modbus.Connect(9600, $"{dir}/a", 8, Parity.None, StopBits.One);
            var watch = Stopwatch.StartNew();
            // The device task has already ended, so nothing answers this request.
            var silent = Task.Run(() => modbus.SendAndRecive(request, ref response));
            // If the lock stayed held, this call would never return; racing it against a delay
            // turns that hang into a failure.
            Assert.Same(silent, await Task.WhenAny(silent, Task.Delay(modbus.ReceiveTimeOut + 2000)));
            Assert.False(await silent);
            // The lower bound shows the call really waited out the receive timeout.
            Assert.InRange(watch.ElapsedMilliseconds, modbus.ReceiveTimeOut, modbus.ReceiveTimeOut + 2000);
            modbus.DisConnect();
        }
        finally
        {
            // Kill socat and wait for it to exit before deleting the directory that holds its pty
            // links.
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(dir, true);
        }
    }
}
