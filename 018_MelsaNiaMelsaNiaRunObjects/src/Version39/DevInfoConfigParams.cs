namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    /// <summary>
    /// Nazwy parametrów w tabelce "devInfoConfig"
    /// </summary>
    internal static class DevInfoConfigParams
    {
        /// <summary>
        /// Nazwa sterownika
        /// </summary>
        internal const string devName = "devName";

        /// <summary>
        /// Numer seryjny sterownika
        /// </summary>
        internal const string devSN = "devSN";

        /// <summary>
        /// Wersja oprogramowania sterownika
        /// </summary>
        internal const string devFwVersion = "devFwVersion";

        /// <summary>
        /// Kompilacja oprogramowania sterownika
        /// </summary>
        internal const string devFwCompDate = "devFwCompDate";

        /// <summary>
        /// Wersja oprogramowania system linux
        /// </summary>
        internal const string devAppVersion = "devAppVersion";

        /// <summary>
        /// Data kompilacji oprogramowania systemu linux
        /// </summary>
        internal const string devAppCompDate = "devAppCompDate";

        /// <summary>
        /// Konfiguracja wysyłania bitów numeru i parzystości z modułu czytnikowego, wpierw nalezu podać liczbę bitów na binarnie a następnie info jakie bity z bajta maja byc wyslane
        /// </summary>
        internal const string rdrsBitsConf1 = "rdrsBitsConf1";

        /// <summary>
        /// Numer od którego bitu ma zacząć wysyłanie danych karty char
        /// </summary>
        internal const string rdrsNumStartBitConf1 = "rdrsNumStartBitConf1";

        /// <summary>
        /// Liczba bitów do wysłania czyli długość w bitach znaczącej części numeru nabitego na kart
        /// </summary>
        internal const string rdrsNumLenBitConf1 = "rdrsNumLenBitConf1";

        /// <summary>
        /// Od którego bitu ma zacząć wysyłanie bitów parzystości numeru w wiegandzie
        /// </summary>
        internal const string rdrsPrxStartBitConf1 = "rdrsPrxStartBitConf1";

        /// <summary>
        /// Liczba bitów parzystości w wieganie
        /// </summary>
        internal const string rdrsPrxLenBitConf1 = "rdrsPrxLenBitConf1";

        /// <summary>
        /// Konfiguracja wysyłania bitów numeru i parzystości z modułu czytnikowego, wpierw nalezu podać liczbę bitów na binarnie a następnie info jakie bity z bajta maja byc wyslane
        /// </summary>
        internal const string rdrsBitsConf2 = "rdrsBitsConf2";

        /// <summary>
        /// Numer od którego bitu ma zacząć wysyłanie danych karty char
        /// </summary>
        internal const string rdrsNumStartBitConf2 = "rdrsNumStartBitConf2";

        /// <summary>
        /// Liczba bitów do wysłania czyli długość w bitach znaczącej części numeru nabitego na kart
        /// </summary>
        internal const string rdrsNumLenBitConf2 = "rdrsNumLenBitConf2";

        /// <summary>
        /// Od którego bitu ma zacząć wysyłanie bitów parzystości numeru w wiegandzie
        /// </summary>
        internal const string rdrsPrxStartBitConf2 = "rdrsPrxStartBitConf2";

        /// <summary>
        /// Liczba bitów parzystości w wieganie
        /// </summary>
        internal const string rdrsPrxLenBitConf2 = "rdrsPrxLenBitConf2";

        /// <summary>
        /// Temperatura otoczenia wewnątrz urządzenia
        /// </summary>
        internal const string tempEnv = "tempEnv";

        /// <summary>
        /// Temperatura wewnątrz procesora
        /// </summary>
        internal const string tempCpu = "tempCpu";

        /// <summary>
        /// Typ urządzenia podłączonego na porcie czwartym, dozwolone standardy to RS485/RS232 oraz RRCP
        /// </summary>
        internal const string ext_P4_DevType = "ext_P4_DevType";

        /// <summary>
        /// Maska adresu portu czwartego, jeżeli ma wartość 0 to nie ma ustawionych adresów
        /// </summary>
        internal const string ext_P4_DevAdrMask = "ext_P4_DevAdrMask";

        /// <summary>
        /// Identyczna jak dla portu 4
        /// </summary>
        internal const string ext_P3_DevType = "ext_P3_DevType";

        /// <summary>
        /// Maska adresu portu trzeciego, jeżeli ma wartość 0 to nie ma ustawionych adresów
        /// </summary>
        internal const string ext_P3_DevAdrMask = "ext_P3_DevAdrMask";

        /// <summary>
        /// Typ urządzenia podłączonego na porcie drugim, dozwolone standardy to RS485/RS232 oraz RRCP
        /// </summary>
        internal const string ext_P2_DevType = "ext_P2_DevType";

        /// <summary>
        /// Maska adresu portu drugiego, jeżeli ma wartość 0 to nie ma ustawionych adresów
        /// </summary>
        internal const string ext_P2_DevAdrMask = "ext_P2_DevAdrMask";

        /// <summary>
        /// Typ urządzenia podłączonego na porcie pierwszym, dozwolone standardy to RS485/RS232 oraz RRCP
        /// </summary>
        internal const string ext_P1_DevType = "ext_P1_DevType";

        /// <summary>
        /// Maska adresu portu pierwszego, jeżeli ma wartość 0 to nie ma ustawionych adresów
        /// </summary>
        internal const string ext_P1_DevAdrMask = "ext_P1_DevAdrMask";

        /// <summary>
        /// Liczba włączeń sterownika od czasu programowania
        /// </summary>
        internal const string devStartsCnt = "devStartsCnt";

        /// <summary>
        /// Poziom szczegółowości wydruków na portcie szeregowym sterownika
        /// </summary>
        internal const string dbgLevel = "dbgLevel";

        /// <summary>
        /// Aktualny adres IP sterownika
        /// </summary>
        internal const string devIP = "devIP";

        /// <summary>
        /// Adres bramy sterownika
        /// </summary>
        internal const string devGateway = "devGateway";

        /// <summary>
        /// Maska podsieci
        /// </summary>
        internal const string devMask = "devMask";

        /// <summary>
        /// Parametr definiujący czy adreswanie dynamiczne DHCP jest aktywne, jeżeli 1 to aktywne, aby aktualny adres IP zaktualizował się należy sterownik zrestartować, większe zmiany adresu sterownik wykrywa po każdym restarcie
        /// </summary>
        internal const string devDhcp = "devDhcp";

        /// <summary>
        /// Czas w minutach po którym wystąpi alarm jeżeli sterownik stale nie widzi komputera serwera aplikacji
        /// </summary>
        internal const string devAlarmOnNoServerCommTime = "devAlarmOnNoServerCommTime";

        /// <summary>
        /// Numer przekaźnia na sterowniku który ma zostać włączony jeżeli sterownik nie ma łączności z komputerem serwera aplikacji, można zaprogramować jako 99 - co włączy czerwoną diodę na sterowniku
        /// </summary>
        internal const string devAlarmOnNoServerCommRel = "devAlarmOnNoServerCommRel";

        /// <summary>
        /// Numer wejścia którego stan zostanie zapamiętany jako ustawiony jeżeli załączony zostanie alarm braku łączności z serwerem aplikacji (poprzedni parametr),oznaczony jako 0 oznacz że żadne wejście nie bierze udziału w kasowaniu alarmu braku łączności z serwerem aplikacji
        /// </summary>
        internal const string devAlarmOnSpecialInputRelayNum = "devAlarmOnSpecialInputRelayNum";

        /// <summary>
        /// Wejście zaprogramowane jako wejście kasowania alarmu, gdy to wejście będzie aktywne to alarm nie powstanie nawet jeżeli indywidualne próby połączenia w obrębie sterownika zakończy się sukcesem (zgłoszenie alarmu jeżeli żadna z prób połączenia z serwerem aplikacji nie zakończyła się sukcesem )
        /// </summary>
        internal const string devAlarmOnSpecialInputRelayTime = "devAlarmOnSpecialInputRelayTime";

        /// <summary>
        /// Czas z jakiego korzysta wejściu jako czas aktywny syg. wiegenda
        /// </summary>
        internal const string timeWaitOnCardAfterLicensePlate = "timeWaitOnCardAfterLicensePlate";

        /// <summary>
        /// Format karty wiegenda
        /// </summary>
        internal const string devCardFormat = "devCardFormat";

        /// <summary>
        /// Szybkość łącza OSDP w zakresie 9600,19200,38400,115200
        /// </summary>
        internal const string osdpBaudrate = "osdpBaudrate";

        /// <summary>
        /// Czas po którym czytnik OSDP zostaje uznany za niedostępny
        /// </summary>
        internal const string osdpTimeout = "osdpTimeout";

        /// <summary>
        /// Klucz pierwszy osdp
        /// </summary>
        internal const string osdpKey1 = "osdpKey1";

        /// <summary>
        /// Klucz drugi osdp
        /// </summary>
        internal const string osdpKey2 = "osdpKey2";

        /// <summary>
        /// Adres IPv4 serwera RRCP
        /// </summary>
        internal const string tcpIpAdr1 = "tcpIpAdr1";

        /// <summary>
        /// Port dla usługi RRCP serwera
        /// </summary>
        internal const string tcpPort1 = "tcpPort1";

        /// <summary>
        /// Wariant monitorowania stanu drzwi, jeżeli 0 to wysyłany jest stan na pinie prax kontaktronu, w wariancie nr 1 po restarcie jednostka dokonuje synchronizaji w odniesieniu do stanu kontaktronu, jeżeli wariant 1 to wysyłany jest rejestrator na pim kontaktronu realizowany poprzez dodatkowa komunikację z MCU
        /// </summary>
        internal const string accessVariant = "accessVariant";

        /// <summary>
        /// Maksymalna liczba wpisów w tabeli "kanal_dzwiekowy_logs" 0..200000 zdarzeń
        /// </summary>
        internal const string maxLogsInStemLogsTable = "maxLogsInStemLogsTable";

        /// <summary>
        /// Ścieżka bazowa do katalogu ze zdjęciami tablic
        /// </summary>
        internal const string anprPathMainLocation = "anprPathMainLocation";

        /// <summary>
        /// Maska opisująca pliki ze zdjęciami tablic, przyklad: '==' - katalog zawiera pliki: rejestracja_*.* - tablica i raport XML, proces_wprowadzania_*.* - zdjecie podglądowe
        /// </summary>
        internal const string anprPathPlatesImg = "anprPathPlatesImg";

        /// <summary>
        /// Maska dla plików integracji, przyklad: '==' - katalog zawiera JPG, XML (nazwa prefiks + fileName) + TXT (nazwa prefiks + fileName.txt) - prefiks ustalimy sami, na razie '', jednak wciąz bedzie to dodatkowa opcja, pozwolimy na wprowadzenie znaku /, jako gdy ktos nie urzyje prefiksu plik TXT bedzie napewno.
        /// </summary>
        internal const string anprPathPlatesIntegration = "anprPathPlatesIntegration";

        /// <summary>
        /// Sciezka do pliku config.xml
        /// </summary>
        internal const string anprPathConfigXmlLocation = "anprPathConfigXmlLocation";

        /// <summary>
        /// Stan po restarcie: 45 - uzytkownik mogl ustawic wiecej niz 31 wyjsc, 46 - uzytkownik dodal nowy parametr do urzadzenia, nastapila migracja on ustawia w bazie danych nowa wartosc 46 tabela - dev_info_conf, wariant parametru 3, zakres 0-1 czyli jedno wyjscie wysokie, drugie niskie
        /// </summary>
        internal const string outputStateAfterRestart = "outputStateAfterRestart";

        /// <summary>
        /// Sciezka do katalogu w którym user zachowywal zdjecia
        /// </summary>
        internal const string campicsPatchToStorage = "campicsPatchToStorage";

        /// <summary>
        /// Sciezka do katalogu tymczasowego zapisu zdjec kamer wsparta o partycję RAM system
        /// </summary>
        internal const string pathTempPicStorage = "pathTempPicStorage";

        /// <summary>
        /// Numer telefonu modemu GSM
        /// </summary>
        internal const string gsmModemNumber = "gsmModemNumber";

        /// <summary>
        /// Stan simkarty w module gsmn 0 lub 1
        /// </summary>
        internal const string gsmModemSimStatus = "gsmModemSimStatus";

        /// <summary>
        /// Wersja oprogramowania zamontowanego w module GSM
        /// </summary>
        internal const string gsmModemFW = "gsmModemFW";

        /// <summary>
        /// Numer IMEI modemu GSM
        /// </summary>
        internal const string gsmModemIMEI = "gsmModemIMEI";

        /// <summary>
        /// Sila sygnału w procentach 0 - 100%
        /// </summary>
        internal const string gsmModemSignalStrength = "gsmModemSignalStrength";

        /// <summary>
        /// Ostani status sim karty w module wifi
        /// </summary>
        internal const string gsmModemError = "gsmModemError";

        /// <summary>
        /// Ostatni połączony operator z siecią komorkową
        /// </summary>
        internal const string gsmModemOperator = "gsmModemOperator";

        /// <summary>
        /// Data ostatniej aktualizacji na module
        /// </summary>
        internal const string lastUpdateUniqueId = "lastUpdateUniqueId";

        /// <summary>
        /// Adres mac eth0
        /// </summary>
        internal const string devMACeth0 = "devMACeth0";

        /// <summary>
        /// Row key in devInfoConfig. Parameters here are read and written by this string, so the
        /// value must match the controller's stored name exactly.
        /// </summary>
        internal const string firstRunAfterUpdate = "firstRunAfterUpdate";

        /// <summary>
        /// Konfiguracja wysyłania bitów numeru i parzystości z modułu czytnikowego, wpierw nalezu podać liczbę bitów na binarnie a następnie info jakie bity z bajta maja byc wyslane | bitowe cz 1
        /// </summary>
        internal const string rdrsBitsConf3 = "rdrsBitsConf3";

        /// <summary>
        /// Numer od którego bitu ma zacząć wysyłanie danych karty char | bitowe przesuniecie bitowe 1
        /// </summary>
        internal const string rdrsNumStartBitConf3 = "rdrsNumStartBitConf3";

        /// <summary>
        /// Liczba bitów do wysłania czyli długość w bitach znaczącej części numeru nabitego na kart | bitowe dlugosc wysylanego ciagu bitow 1
        /// </summary>
        internal const string rdrsNumLenBitConf3 = "rdrsNumLenBitConf3";

        /// <summary>
        /// Od którego bitu ma zacząć wysyłanie bitów parzystości numeru w wiegandzie | bitowe miejsce na ustawienie bitu parzystosci wiegand 1
        /// </summary>
        internal const string rdrsPrxStartBitConf3 = "rdrsPrxStartBitConf3";

        /// <summary>
        /// Liczba bitów parzystości w wieganie | bitowa ilosc bitow parzystosci 1
        /// </summary>
        internal const string rdrsPrxLenBitConf3 = "rdrsPrxLenBitConf3";

        /// <summary>
        /// Konfiguracja wysyłania bitów numeru i parzystości z modułu czytnikowego, wpierw nalezu podać liczbę bitów na binarnie a następnie info jakie bity z bajta maja byc wyslane | bitowe cz 2
        /// </summary>
        internal const string rdrsBitsConf4 = "rdrsBitsConf4";

        /// <summary>
        /// Numer od którego bitu ma zacząć wysyłanie danych karty char | bitowe przesuniecie bitowe 2
        /// </summary>
        internal const string rdrsNumStartBitConf4 = "rdrsNumStartBitConf4";

        /// <summary>
        /// Liczba bitów do wysłania czyli długość w bitach znaczącej części numeru nabitego na kart | bitowe dlugosc wysylanego ciagu bitow 2
        /// </summary>
        internal const string rdrsNumLenBitConf4 = "rdrsNumLenBitConf4";

        /// <summary>
        /// Od którego bitu ma zacząć wysyłanie bitów parzystości numeru w wiegandzie | bitowe miejsce na ustawienie bitu parzystosci wiegand 2
        /// </summary>
        internal const string rdrsPrxStartBitConf4 = "rdrsPrxStartBitConf4";

        /// <summary>
        /// Liczba bitów parzystości w wieganie | bitowa ilosc bitow parzystosci 2
        /// </summary>
        internal const string rdrsPrxLenBitConf4 = "rdrsPrxLenBitConf4";

        /// <summary>
        /// Konfiguracja wysyłania bitów numeru i parzystości z modułu czytnikowego, wpierw nalezu podać liczbę bitów na binarnie a następnie info jakie bity z bajta maja byc wyslane | bitowe cz 3
        /// </summary>
        internal const string rdrsBitsConf5 = "rdrsBitsConf5";

        /// <summary>
        /// Numer od którego bitu ma zacząć wysyłanie danych karty char | bitowe przesuniecie bitowe 3
        /// </summary>
        internal const string rdrsNumStartBitConf5 = "rdrsNumStartBitConf5";

        /// <summary>
        /// Liczba bitów do wysłania czyli długość w bitach znaczącej części numeru nabitego na kart | bitowe dlugosc wysylanego ciagu bitow 3
        /// </summary>
        internal const string rdrsNumLenBitConf5 = "rdrsNumLenBitConf5";

        /// <summary>
        /// Od którego bitu ma zacząć wysyłanie bitów parzystości numeru w wiegandzie | bitowe miejsce na ustawienie bitu parzystosci wiegand 3
        /// </summary>
        internal const string rdrsPrxStartBitConf5 = "rdrsPrxStartBitConf5";

        /// <summary>
        /// Liczba bitów parzystości w wieganie | bitowa ilosc bitow parzystosci 3
        /// </summary>
        internal const string rdrsPrxLenBitConf5 = "rdrsPrxLenBitConf5";

        /// <summary>
        /// Key for the access-point radio statistics switch. Like every key here, renaming the
        /// string breaks reads and writes of that setting.
        /// </summary>
        internal const string apCollectRadioStats = "apCollectRadioStats";

        /// <summary>
        /// Key for the cap on stored radio statistics entries.
        /// </summary>
        internal const string apRadioStatsMaxNumberOfEntries = "apRadioStatsMaxNumberOfEntries";

        /// <summary>
        /// Key for the first display number setting.
        /// </summary>
        internal const string numberForDisplay1 = "numberForDisplay1";

        // settings from ini [updateReader]
        internal const string pathToReaderUpdateHexFile = "pathToReaderUpdateHexFile";

        /// <summary>
        /// Second key from the same updateReader ini section as the hex file path above.
        /// </summary>
        internal const string pathToReaderUpdateLogFile = "pathToReaderUpdateLogFile";
    }
}
