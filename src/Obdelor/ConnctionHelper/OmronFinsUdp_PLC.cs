/*
 * Wraps an HslCommunication OmronFinsUdp client that is set up from an OmronConfigData. Each
 * public method forwards one address string, and optionally a count or value, to a single library
 * read or write. Reads return the result's Content payload, while writes return the result's
 * IsSuccess flag instead of throwing. All of this class's settings are applied in the constructor.
 */
using System;
using System.Net.Sockets;
using HslCommunication.Profinet.Omron;
using HslCommunication.Core.IMessage;
using ToolHelper;
using Models;
using HslCommunication.Core.Net;

namespace Obdelor.ConnctionHelper
{
    public class OmronFinsUdp_PLC
    {
        OmronFinsUdp objOmronFins = null;
        public OmronFinsUdp_PLC(OmronConfigData omronConfigData)
        {
            objOmronFins = new OmronFinsUdp(omronConfigData.IpAddress, omronConfigData.Port);
            var strArry = omronConfigData.IpAddress.Split('.');
            objOmronFins.DA1 = Convert.ToByte(strArry[3]);
            // SA1 is the FINS source node and comes straight from the config, as does the receive
            // timeout.
            objOmronFins.ReceiveTimeout = omronConfigData.ReceiveTimeout;
            objOmronFins.SA1 = omronConfigData.SA1;
        }

        public void Init()
        {

        }

        /// <summary>
        /// 读取单个bit
        /// </summary>
        public bool ReadPLC_singleBool(string adress)
        {
            // The address string is passed unchanged to the library, which parses the memory area
            // and offset.
            return objOmronFins.ReadBool(adress).Content;
        }
        /// <summary>
        /// 读取多个bit
        /// </summary>
        public bool[] ReadPLC_BoolAarry(string adress, ushort length)
        {
            // length counts bits starting at adress.
            return objOmronFins.ReadBool(adress, length).Content;
        }

        /// <summary>
        ///读取无符号单个 Ushort 
        /// </summary>
        public ushort ReadPLC_singleUshort(string adress)
        {
            return objOmronFins.ReadUInt16(adress).Content;
        }
        /// <summary>
        /// 读取有符号单个 Short
        /// </summary>
        public short ReadPLC_singleShort(string adress)
        {
            return objOmronFins.ReadInt16(adress).Content;
        }
        /// <summary>
        ///读取无符号多个 Ushort 
        /// </summary>
        public ushort[] ReadPLC_UshortArray(string adress, ushort length)
        {
            // length is the number of 16-bit values to read.
            return objOmronFins.ReadUInt16(adress, length).Content;
        }
        /// <summary>
        /// 读取有符号多个 Short
        /// </summary>
        public short[] ReadPLC_ShortArray(string adress, ushort length)
        {
            return objOmronFins.ReadInt16(adress, length).Content;
        }

        /// <summary>
        ///读取无符号单个uint32 
        /// </summary>
        public uint ReadPLC_SingleUint32(string adress)
        {
            // A 32-bit value spans two consecutive 16-bit words, and the library combines them.
            return objOmronFins.ReadUInt32(adress).Content;
        }

        /// <summary>
        /// 读取无符号多个uint32
        /// </summary>
        public uint[] ReadPLC_Uint32Arry(string adress, ushort length)
        {
            // length counts uint values.
            return objOmronFins.ReadUInt32(adress, length).Content;
        }
        /// <summary>
        ///读取有符号单个Int32 
        /// </summary>
        public Int32 ReadPLC_SingleInt32(string adress)
        {
            return objOmronFins.ReadInt32(adress).Content;
        }
        /// <summary>
        /// 读取有符号多个Int32
        /// </summary>
        public Int32[] ReadPLC_Int32Array(string adress, ushort length)
        {
            return objOmronFins.ReadInt32(adress, length).Content;
        }

        /// <summary>
        ///读取无符号单个UInt64 
        /// </summary>
        public ulong ReadPLC_SingleUint64(string adress)
        {
            // A 64-bit value spans four consecutive 16-bit words.
            return objOmronFins.ReadUInt64(adress).Content;
        }

        /// <summary>
        /// 读取无符号多个 Ulong
        /// </summary>
        public ulong[] ReadPLC_Uint64Array(string adress, ushort length)
        {
            return objOmronFins.ReadUInt64(adress, length).Content;
        }
        /// <summary>
        ///读取有符号单个Int64 
        /// </summary>
        public Int64 ReadPLC_SingleInt64(string adress)
        {
            return objOmronFins.ReadInt64(adress).Content;
        }
        /// <summary>
        /// 读取有符号多个Int64
        /// </summary>
        public Int64[] ReadPLC_Int64Array(string adress, ushort length)
        {
            return objOmronFins.ReadInt64(adress, length).Content;
        }

        /// <summary>
        ///读取单个 Float
        /// </summary>
        public float ReadPLC_singleFloat(string adress)
        {
            // The float is decoded from two 16-bit words by the library.
            return objOmronFins.ReadFloat(adress).Content;
        }
        /// <summary>
        /// 读取多个Float
        /// </summary>
        public float[] ReadPLC_FloatArray(string adress, ushort length)
        {
            return objOmronFins.ReadFloat(adress, length).Content;
        }

        /// <summary>
        ///读取单个 Double
        /// </summary>
        public double ReadPLC_singleDouble(string adress)
        {
            return objOmronFins.ReadDouble(adress).Content;
        }
       

        /// <summary>
        ///读取单个 String(字符串)
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public string ReadPLC_singleString(string adress, ushort length)
        {
            // length is passed to ReadString, and the text it returns goes through Strxfrm.Strx
            // before reaching the caller.
            return Strxfrm.Strx(objOmronFins.ReadString(adress, length).Content);
        }

        /// <summary>
        /// 写入单个 bit
        /// </summary>
        public bool WritePLC_singleBool(string adress, bool value)
        {
            // A false return means the library reported a failed write. No exception is raised for
            // that.
            return objOmronFins.Write(adress, value).IsSuccess;
        }

        /// <summary>
        /// 写入单个无符号Ushort
        /// </summary>
        public bool WritePLC_SingleUshort(string adress, ushort value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个无符号Ushort
        /// </summary>
        public bool WritePLC_UshortArray(string adress, ushort[] value)
        {
            // The array is written to consecutive words starting at adress.
            return objOmronFins.Write(adress, value).IsSuccess;
        }

        /// <summary>
        /// 写入单个有符号Short
        /// </summary>
        public bool WritePLC_singleShort(string adress, ushort value)
        {
            // The parameter is a ushort, so this goes to the same unsigned overload as
            // WritePLC_SingleUshort.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个有符号Short
        /// </summary>
        public bool WritePLC_UshortArray(string adress, Int16 value)
        {
            // Shares its name with the ushort[] method. Which one runs is chosen by argument type,
            // and this one writes a single Int16.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        public bool WritePLC_ShortArray(string adress, Int16[] value)
        {
            // Each element goes to consecutive words starting at adress.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个无符号uint32
        /// </summary>
        public bool WritePLC_singleUint32(string adress, uint value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }

        /// <summary>
        /// 写入多个无符号uint32
        /// </summary>
        public bool WritePLC_Uint32Array(string adress, uint[] value)
        {
            // Each uint takes two words, so n values fill 2n words from adress.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个有符号Int32
        /// </summary>
        public bool WritePLC_singleInt32(string adress, Int32 value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个有符号Int32
        /// </summary>
        public bool WritePLC_Int32Array(string adress, Int32[] value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个无符号Uint64
        /// </summary>
        public bool WritePLC_singleUint64(string adress, ulong value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个无符号Uint64
        /// </summary>
        public bool WritePLC_Uint64Array(string adress, ulong[] value)
        {
            // Each ulong takes four words.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个有符号Int64
        /// </summary>
        public bool WritePLC_singleInt64(string adress, Int64 value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个有符号Int64
        /// </summary>
        public bool WritePLC_Int64Array(string adress, Int64[] value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个有符号Float
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WritePLC_singleFloat(string adress, float value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个有符号Float
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WritePLC_FloatArray(string adress, float[] value)
        {
            // Floats are written consecutively, two words per value.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入单个有符号Double
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WritePLC_singleDouble(string adress, double value)
        {
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入多个有符号Double
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WritePLC_DoubleArray(string adress, double[] value)
        {
            // Doubles are written consecutively, four words per value.
            return objOmronFins.Write(adress, value).IsSuccess;
        }
        /// <summary>
        /// 写入字符串
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool WritePLC_String(string adress, string value)
        {
            // The whole string is handed to the library's string write.
            return objOmronFins.Write(adress, value).IsSuccess;
        }

        public bool WritePLC_String(string adress, string[] value, ushort length)
        {
            // Only the element at index length is written. For example, value {"a","b","c"} with
            // length 1 writes "b", and a length of 3 or more throws IndexOutOfRangeException.
            return objOmronFins.Write(adress, value[length]).IsSuccess;
        }
    }
}
