/*
 * Tests the device queries of HeaterShaker3GFieldVerificationCom, reached through Venus.Initialize
 * or constructed directly. The tests cover reading the serial number, smart adapter and last
 * verification entry, rejecting bad calls with exceptions, numbering devices, passing on trace
 * messages, and adding a device behind a periphery box. Replies come from Hhs3GDeviceStandIn
 * through Venus.Communication, or from answers set on TableCommunication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasavel.LannoDex.FieldVerification.Com;
using Quasavel.LannoDex.Stubs;
using Xunit;

namespace Quasavel.LannoDex.Tests
{
    /// <summary>
    /// Device queries through the COM class, their error paths, and periphery-box devices.
    /// </summary>
    public class DeviceQueryTests
    {
        [Fact]
        public void QueriesReadSerialNumberSmartAdapterAndTheDefaultEntryOfAFreshDevice()
        {
            var verification = Venus.Initialize(0);
            // A fresh Hhs3GDeviceStandIn holds only default verification entries with status 0,
            // and its RT reply carries the serial number after the last slash.
            verification.AddHhsDevice("T1", "", Venus.Communication(new Hhs3GDeviceStandIn("HHS3G0007")), out int deviceNumber);

            verification.GetHhsSerialNumber(deviceNumber, out string serialNumber);
            verification.GetHhsSmartAdapterPresence(deviceNumber, out int smartAdapterIsPresent);
            verification.GetHhsVerificationResultFromDevice(deviceNumber, out string lastVerificationDate, out int verificationResult);
            verification.GetLastVerificationTemperature(deviceNumber, out double lastVerificationTemperature);

            Assert.Equal(("HHS3G0007", 1), (serialNumber, smartAdapterIsPresent));
            // The default entry has no real date, so the date comes back as the minimum date, with
            // result 0 and a temperature of 0.0 from its 0000 field.
            Assert.Equal(("0001-01-01", 0, 0.0), (lastVerificationDate, verificationResult, lastVerificationTemperature));
        }

        [Fact]
        public void QueriesRefuseCallsBeforeInitializeBadNodesAndAddressesAndUnknownDevices()
        {
            var communication = new TableCommunication();
            var verification = new HeaterShaker3GFieldVerificationCom();

            // AddHhsDevice before Initialize throws InvalidOperationException. The checks below
            // come after Initialize so that they reach the argument checks.
            Assert.Throws<InvalidOperationException>(() => verification.AddHhsDevice("T1", "", communication, out _));
            verification.Initialize("Test instrument", "INST0001", "VENUS 6.2", "Lab 1", "Operator", "Test", 22.5, 1);
            // After Initialize, node B1, box address X7 and the unknown device number 9 each throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => verification.AddHhsDevice("B1", "", communication, out _));
            Assert.Throws<ArgumentException>(() => verification.AddHhsDevice("T1", "X7", communication, out _));
            Assert.Throws<ArgumentException>(() => verification.GetHhsSerialNumber(9, out _));
        }

        [Fact]
        public void ADeviceAddedAfterARunOfSomeDevicesGetsANumberOfItsOwn()
        {
            var verification = Venus.Initialize(1);
            var deviceNumbers = new int[3];
            for (int node = 1; node <= 3; node++)
            {
                verification.AddHhsDevice("T" + node, "", new TableCommunication(), out deviceNumbers[node - 1]);
                verification.SetHhsVerificationTemperature(deviceNumbers[node - 1], 70);
            }

            // Only devices 2 and 3 run. T4 is added during that run and still gets number 4, after
            // the three numbers already given, and its serial sim_4 follows that number.
            verification.StartVerification(deviceNumbers.Skip(1).ToArray());
            verification.AddHhsDevice("T4", "", new TableCommunication(), out int deviceNumber);
            verification.GetHhsSerialNumber(deviceNumber, out string serialNumber);
            // The abort ends the run started above so that it does not outlive the test.
            verification.AbortVerification();

            Assert.Equal((4, "sim_4"), (deviceNumber, serialNumber));
        }

        [Fact]
        public void TraceMessagesReachAHandlerAttachedAfterInitialize()
        {
            var verification = Venus.Initialize(1);
            var messages = new List<string>();
            // The handler is attached only after Initialize, yet the message from the later
            // AddHhsDevice reaches it, prefixed with its level.
            verification.OnTraceMessage += messages.Add;

            verification.AddHhsDevice("T1", "", new TableCommunication(), out _);

            Assert.Contains("Information: Adding HHS connected to TCC port.", messages);
        }

        [Fact]
        public void PeripheryBoxDeviceIsAddedWithTheGivenCommunication()
        {
            // The RT reply is Xrp style: it repeats the whole command and carries quoted fields,
            // with the serial after the last slash followed by 19 more quoted zeros.
            string emptyFields = string.Concat(Enumerable.Repeat(" \"0\"", 19));
            var communication = new TableCommunication()
                .Answer("B1T1AMRF", "B1T1AMRFrf\"2.1.0 (HHS 3G)\"")
                .Answer("B1T1AMRT", "B1T1AMRTat\"199027/01/HHS3G0042\"" + emptyFields);
            var verification = Venus.Initialize(0);

            verification.AddHhsDevice("T1", "B1", communication, out int deviceNumber);
            verification.GetHhsSerialNumber(deviceNumber, out string serialNumber);

            Assert.Equal((1, "HHS3G0042"), (deviceNumber, serialNumber));
            Assert.Throws<ArgumentException>(() => verification.AddHhsDevice("T2", "B9", communication, out _));
        }
    }
}
