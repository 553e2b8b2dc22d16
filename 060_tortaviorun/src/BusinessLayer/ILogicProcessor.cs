using tortavio.run.BusinessLayer.Protocol;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace tortavio.run.BusinessLayer
{
    // объект обратного вызова для TCP-сервера
    internal interface IServerProcessor
    {
        // контроллер ассоциирован с подключением устройства
        void ProcessMacAssigned(TortavioDevice device, string version);
        // разрыв подключения
        void ProcessDisconnection(TortavioDevice device, Exception ex);
        // QR код обнаружен сканнером
        void ProcessQrCode(TortavioDevice device, QrCodeInfo info);
        // обнаружена карта
        void ProcessCard(TortavioDevice device, CardInfo info);
        // список зафиксированных событий после последней проверки
        void ProcessRecords(TortavioDevice device, List<RecordInfo> records);
        // результат команды контроллеру
        void ProcessReactResult(TortavioDevice device, RawPackage react, RawPackage answer);
    }

    // объект обратного вызова для вышестоящей BL
    internal interface ILogicProcessor
    {
        /// <summary>
        /// Every method gets the device MAC and may be called on thread-pool threads, possibly
        /// concurrently.
        /// </summary>
        void ProcessConnected(PhysicalAddress mac, string version);
        void ProcessDisconnection(PhysicalAddress mac, Exception ex);
        void ProcessQrCode(PhysicalAddress mac, QrCodeInfo info);
        void ProcessCard(PhysicalAddress mac, CardInfo info);
        void ProcessRecords(PhysicalAddress mac, List<RecordInfo> records);
        void ProcessReactResult(PhysicalAddress mac, RawPackage react, RawPackage answer);
        /// <summary>
        /// Called every 5 seconds while the server runs, keyed by MAC with version and remote IP.
        /// </summary>
        void ProcessDeviceList(IReadOnlyDictionary<PhysicalAddress, Tuple<string, IPAddress>> devices);
    }
}
