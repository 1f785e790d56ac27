// Writes a few values to the stand-in PLC from stubs/ through OmronFinsUdp_PLC and reads them back.
using System;
using Models;
using Obdelor.ConnctionHelper;
using Stubs;

using var plcStandIn = new OmronPlcStandIn();
var plc = new OmronFinsUdp_PLC(new OmronConfigData { IpAddress = "127.0.0.1", Port = plcStandIn.Port, ReceiveTimeout = 1000, SA1 = 10 });

plc.WritePLC_singleBool("W0.1", true);
plc.WritePLC_singleInt32("D100", -42000);
plc.WritePLC_singleFloat("D102", 3.25f);
plc.WritePLC_String("D110", "READY");

Console.WriteLine($"W0.1 = {plc.ReadPLC_singleBool("W0.1")}");
Console.WriteLine($"D100 = {plc.ReadPLC_SingleInt32("D100")}");
Console.WriteLine($"D102 = {plc.ReadPLC_singleFloat("D102")}");
Console.WriteLine($"D110 = {plc.ReadPLC_singleString("D110", 3)}");
