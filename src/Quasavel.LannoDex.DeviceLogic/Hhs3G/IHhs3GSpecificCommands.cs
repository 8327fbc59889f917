namespace Quasavel.LannoDex.DeviceLogic.Hhs3G
{
    using System;

    /// <summary>
    /// Operations only for Hhs3G, on top of IDevice. Every method takes the ICommunication per call
    /// and returns an ErrorCode, with its results in out parameters. The interface holds no
    /// connection, so the caller decides its lifetime. The ranges named in the doc comments, such
    /// as seconds, watts and tolerance, are not enforced by the parameter types. A null
    /// toleranceForTemperatureSupervision is allowed by its nullable type.
    /// </summary>
    public interface IHhs3GSpecificCommands
    {
        #region Method group "DeviceManagement" 
        /// <summary>
        /// Ermittelt die Dateninformation zur letzten bzw. den letzten vorherigen Verifizierungen im Firmware-Format.
        /// HHs3G kann bis zu drei Verifizierungen hintereinander safen, diese sind im FirmwareProtokoll auf RegisterIndex = 0 - 2 zu finden.
        /// Bei fehlender Information sind einzelne Arrayelemente auf dem von der Funktion vorgegebenen default-Wert gesetzt. 
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="verificationDates">Ergebnis: enthält die/das Verifizierungsdatum im DateTime-Format</param>
        /// <param name="verificationStatus">Ergebnis: enthält das Verifizierungsresultat -> 0=none/OK, 1 =Fail</param>
        /// <param name="verificationTemperatures">Ergebnis: enthält die/die Verifizierungstemperatur(en)</param>
        /// <param name="verificationOrbit">Ergebnis: enthält den/die Schüttelhub(e) im Verifizierungsprotokoll</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetVerificationData(ICommunication communication, out DateTime[] verificationDates, out int[] verificationStatus,
            out double[] verificationTemperatures, out double[] verificationOrbit);

        /// <summary>
        /// Ermittelt die Seriennummer der Temperatursensoren des Device im Firmware-Format.
        /// Wenn keine entsprechenden Temperatursensoren vorhanden sind, wird der Wert 0 geliefert.
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="serialNumberSensor1">Ergebnis: Seriennummer des Temperatursensors 1 im Firmware-Format</param>
        /// <param name="serialNumberSensor2">Ergebnis: Seriennummer des Temperatursensors 2 im Firmware-Format</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetSerialNumbersOfTemperatureSensors(ICommunication communication, out string serialNumberSensor1, out string serialNumberSensor2);

        /// <summary>
        /// Ermittelt die Daten mit denen der SmartAdapter gekennzeichnet ist. 
        /// Für Smart Race Adapter hat der weight-Parameter keine Bedeutung. 
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="partNumber">Ergebnis: Artikelnummer des SmartAdapters</param>
        /// <param name="serialNumber">Ergebnis: Seriennummer des SmartAdapters</param>
        /// <param name="weight">Ergebnis: Gewicht des SmartAdapters in mg</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetSmartAdapterData(ICommunication communication, out int partNumber, out int serialNumber, out int weight);

        #endregion

        #region Method group "Heater"

        // Die Funktion MeasureHeatingCurve ist eine uncontrolled heatingCurve, die die HeatLeistung in Watt auf die übergebene Parameterwerte einstellt; 
        // Die Funktion MeasureControlledHeating nimmt eine "Geschwindigkeit" vor

        /// <summary>
        /// Ermittelt eine HeatingCurve für die übergebenen Temperatur; die HeatLeistung wird in Watt für eine 
        /// einstellbare Anzahl Sekunden konstant gehalten. Die bisherige parallele Temperaturmessung wird fortgesetzt.
        /// Achtung: die Firmware hat bei langen Mess-Zeiten eine kleine MemoryLeakage; Empfehlungen: 
        /// 1. kurze Meßphasen bis maximal 20 min am Stück; 2. nach der Messung das HHS3G aus- und wieder einschalten
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="targetStartTemperature">übergebene Starttemperatur (atLoad: verwendet 37° als Temperatur)</param>
        /// <param name="numberSeconds">Dauer in Sekunden der UncontrolledHeating (max Wert nicht größer 999 sec)</param>
        /// <param name="powerInWatt">Heizung in Watt (max 35 W)</param>
        /// <param name="heatingCurveTemperatureValuesSensor1">Ergebnis: aufgezeichnete Temperaturdaten des Sensors1</param>
        /// <param name="heatingCurveTemperatureValuesSensor2">Ergebnis: aufgezeichnete Temperaturdaten des Sensors2</param>
        /// <param name="referenceCurveTemperatureValues">Ergebnis: aufgezeichnete Temperaturdaten des internen Referenztemperatursensors</param>
        /// <returns>Status-Code</returns>
        ErrorCode MeasureHeatingCurve(ICommunication communication, double targetStartTemperature, int numberSeconds, int powerInWatt,
            out double[] heatingCurveTemperatureValuesSensor1, out double[] heatingCurveTemperatureValuesSensor2,
            out double[] referenceCurveTemperatureValues);

        /// <summary>
        /// Ermittelt eine HeatingCurve nach Starttemperatur Anfahren der Verifizierungstemperatur für eine einstellbare Anzahl Sekunden; 
        /// Diebisherige parallele Temperaturmessung wird fortgesetzt.
        /// Achtung: die Firmware hat bei langen Mess-Zeiten eine kleine MemoryLeakage; Empfehlungen: 
        /// 1. kurze Meßphasen bis maximal 20 min am Stück; 2. nach der Messung das HHS3G aus- und wieder einschalten
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="verificationTemperature">übergebene Verifikationstemperatur</param>
        /// <param name="numberSeconds">Dauer in Sekunden der ControlledHeating</param>
        /// <param name="toleranceForTemperatureSupervision">
        /// Toleranz an den oberen und unteren Temperaturen;
        /// subVeri2 öffnet ein weiteres Fenster der Temperaturabweichung +/- x um die Veri2Temperatur; Wertebereich hier von 0 bis 0.5 Grad möglich;
        /// negativer Wert deaktiviert die Fensterüberwachung
        /// </param>
        /// <param name="controlledHeatingTemperatureValuesSensor1">Ergebnis: aufgezeichnete Temperaturdaten des Sensors1</param>
        /// <param name="controlledHeatingTemperatureValuesSensor2">Ergebnis: aufgezeichnete Temperaturdaten des Sensors2</param>
        /// <returns>Status-Code</returns>
        ErrorCode MeasureControlledHeating(ICommunication communication, double verificationTemperature, int numberSeconds, double? toleranceForTemperatureSupervision,
            out double[] controlledHeatingTemperatureValuesSensor1, out double[] controlledHeatingTemperatureValuesSensor2);
        #endregion

        /// <summary>
        /// Speichert die Daten einer Verifizierung im Gerät.
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="verificationDate">Datum der Verifizierung</param>
        /// <param name="verificationResult">Verifizierungsresultat</param>
        /// <param name="verificationTemperature">Verifizierungstemperatur</param>
        /// <param name="verificationOrbit">Schüttelhub der Verifizierung</param>
        /// <returns>Status-Code</returns>
        ErrorCode SetVerificationData(ICommunication communication, DateTime verificationDate, int verificationResult,
            double verificationTemperature, double verificationOrbit);

        /// <summary>
        /// Ermittelt die Artikelnummer des Device.
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="partNumber">Ergebnis: Artikelnummer</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetPartNumber(ICommunication communication, out string partNumber);

        #region Method group "OrbitalShaker"

        /// <summary>
        /// Ermittelt den aktuell im EEprom vermerkten Schüttelhub im Firmware-Format.
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="shakerOrbit">Ergebnis: aktuelle Schüttelhub des Shakers im Firmware-Format</param>
        /// <returns>Status-Code</returns>
        ErrorCode GetShakerOrbit(ICommunication communication, out double shakerOrbit);

        /// <summary>
        /// Ermittelt nach Shakerinitialisierung die 4 Orbitwerte (X,Y) der internen G-Sensoren P1 und P2
        /// </summary>
        /// <param name="communication">Communication-Objekt</param>
        /// <param name="orbitG1XAxis">Ergebnis: aktuelle im FwProtokoll auf Index = 0 gesetzten G-Werte</param>
        /// <param name="orbitG1YAxis">Ergebnis: Y-Achse des G-Sensors 1</param>
        /// <param name="orbitG2XAxis">Ergebnis: X-Achse des G-Sensors 2</param>
        /// <param name="orbitG2YAxis">Ergebnis: Y-Achse des G-Sensors 2</param>
        /// <returns>Status-Code</returns>
        ErrorCode RequestOrbitValuesFromShakerInitialization(ICommunication communication, out double orbitG1XAxis, out double orbitG1YAxis,
            out double orbitG2XAxis, out double orbitG2YAxis);
        #endregion

        #region Method group "Temperature Requests" 
        /// <summary>
        /// The limit comes back only through the out parameter. Because a C# out parameter is
        /// always assigned on normal return, check the ErrorCode before using the value.
        /// </summary>
        ErrorCode RequestHardwareTemperatureLimit(ICommunication communication, out double hardwareTemperatureLimit);
        /// <summary>
        /// Counterpart of RequestHardwareTemperatureLimit, taking the same double value.
        /// </summary>
        ErrorCode SetHardwareTemperatureLimit(ICommunication communication, double hardwareTemperatureLimit);
        #endregion
    }
}
