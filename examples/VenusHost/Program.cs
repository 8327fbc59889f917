// Example host: does VENUS's part of the field verification, and no more. It creates the COM class, hands it one
// StarCommunicationByEvent per device whose firmware commands are answered by an HHS 3G device stand-in
// (stubs/Hhs3GDeviceStandIn.cs), polls the status and asks for the PDF report.
// Usage: dotnet run --project examples/VenusHost -- [--simulate] [report directory]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quasavel.LannoDex.FieldVerification.Com;
using Quasavel.LannoDex.Stubs;
using Quasavel.LannoDex.VenusCommunication;

bool simulate = args.Contains("--simulate");
// The first argument that does not start with "--" is the report directory, wherever it appears;
// without one, the current directory is used.
string reportDirectory = args.FirstOrDefault(argument => !argument.StartsWith("--")) ?? Directory.GetCurrentDirectory();

var verification = new HeaterShaker3GFieldVerificationCom();
verification.OnTraceMessage += message => Console.WriteLine("  trace: " + message);
// The simulate switch reaches the COM object as the integer 1, otherwise 0.
verification.Initialize("VENUS example", "INST0001", "VENUS 6.2", "Lab 1", "Operator", "Periodic verification", 22.5, simulate ? 1 : 0);

var deviceNumbers = new List<int>();
foreach (string node in new[] { "T1", "T2" })
{
    // The serial number comes from the node name: "T2" loses its first character and gives
    // "HHS3G0002".
    var device = new Hhs3GDeviceStandIn("HHS3G000" + node.Substring(1));
    var communication = new StarCommunicationByEvent();
    communication.OnFirmwareCommandSend += (command, parameterString) => communication.SetResponse(device.Answer(command, parameterString));

    // Every later call identifies the device by the returned device number, not by the node name.
    verification.AddHhsDevice(node, "", communication, out int deviceNumber);
    verification.GetHhsSerialNumber(deviceNumber, out string serialNumber);
    verification.GetHhsSmartAdapterPresence(deviceNumber, out int smartAdapterIsPresent);
    Console.WriteLine($"Device {deviceNumber} ({node}): serial number {serialNumber}, smart adapter present {smartAdapterIsPresent}");
    // This is read before the run so it can be compared with the same read after it.
    PrintLastVerification(deviceNumber);

    verification.SetHhsVerificationTemperature(deviceNumber, 70);
    deviceNumbers.Add(deviceNumber);
}

verification.StartVerification(deviceNumbers.ToArray());
int aborted, finished;
do
{
    // The sleep comes before the first read, so the first status appears five seconds after the
    // start; the loop ends once either flag is non-zero.
    Thread.Sleep(TimeSpan.FromSeconds(5));
    verification.GetVerificationStatus(out string[] serialNumbers, out string[] steps, out string[] stepStatus, out aborted, out finished);
    for (int i = 0; i < serialNumbers.Length; i++)
    {
        Console.WriteLine($"{serialNumbers[i]}: {steps[i]} {stepStatus[i]}");
    }
}
while (aborted == 0 && finished == 0);

// Reached after an abort as well.
verification.GetVerificationResult(out int result, out int returnCode, out string description);
Console.WriteLine($"Verification result {result}, return code {returnCode}: {description}");
foreach (int deviceNumber in deviceNumbers)
{
    verification.GetHhsVerificationResult(deviceNumber, out string[] stepNames, out int[] stepResults);
    Console.WriteLine($"Device {deviceNumber} step results: " + string.Join(", ", stepNames.Zip(stepResults, (name, stepResult) => $"{name}={stepResult}")));
    PrintLastVerification(deviceNumber);
}

if (finished == 1)
{
    verification.GenerateReportFile(reportDirectory, "HHS3G_Verification_{}_#yyyyMMdd_HHmmss#", 0, out string reportFilePath);
    Console.WriteLine("Report: " + reportFilePath);
}

verification.Dispose();

// A local function that captures verification and prints the date, result and temperature as read
// back from the device.
void PrintLastVerification(int deviceNumber)
{
    verification.GetHhsVerificationResultFromDevice(deviceNumber, out string lastVerificationDate, out int lastVerificationResult);
    verification.GetLastVerificationTemperature(deviceNumber, out double lastVerificationTemperature);
    Console.WriteLine($"Device {deviceNumber} last verification read from the device: {lastVerificationDate}, result {lastVerificationResult}, temperature {lastVerificationTemperature} °C");
}
