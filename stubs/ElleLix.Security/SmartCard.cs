// Stand-in for the smart-card access library (ElleLix.SmartCardAL.SmartCardClass): there are no
// smart-card readers here, so every call reports none, with no certificates and no credentials.
using System;

namespace ElleLix.SmartCardAL
{
    /// <summary>Smart-card readers, certificates and credentials.</summary>
    public class SmartCardClass
    {
        private const string NoReader = "No smart card reader is connected.";

        /// <summary>Prepares the readers.</summary>
        public void InitSmartCardReader(out string statusMessage)
        {
            statusMessage = NoReader;
        }

        /// <summary>Counts the connected readers: none.</summary>
        public void CheckConnectedSmartCardReaders(out int readersCount, out string statusMessage)
        {
            readersCount = 0;
            statusMessage = NoReader;
        }

        /// <summary>Certificates and credentials of the cards in all readers: none.</summary>
        public void GetCertificatesFromAllReaders(out object[] certificates, out object[] credentials, out int readersCount, out string statusMessage)
        {
            certificates = new object[0];
            credentials = new object[0];
            readersCount = 0;
            statusMessage = NoReader;
        }

        /// <summary>Certificates of all cards: none.</summary>
        public void GetAllCertificates(out object[] certificates, out string statusMessage)
        {
            certificates = new object[0];
            statusMessage = NoReader;
        }

        /// <summary>The credential stored with a certificate: none.</summary>
        public void GetCredentialOfUserCertificate(string certificate, out string credential, out string statusMessage)
        {
            credential = string.Empty;
            statusMessage = NoReader;
        }

        /// <summary>Waits for the card holding the certificate to be removed; with no reader it returns at once.</summary>
        public void MonitorSmartCardDisconnect(string certificate, uint timeOut, out string statusMessage)
        {
            statusMessage = NoReader;
        }

        /// <summary>Waits for a card to be inserted; with no reader it returns at once with none.</summary>
        public void MonitorSmartCardsForInsertion(uint timeOut, out string certificate, out string credential, out int certificatesCount, out string statusMessage)
        {
            certificate = string.Empty;
            credential = string.Empty;
            certificatesCount = 0;
            statusMessage = NoReader;
        }

        /// <summary>Stops waiting for cards; nothing is waiting.</summary>
        public void StopMonitorSmartCardsForInsertion(int stop)
        {
        }

        /// <summary>Registers (or releases) the window told about card insertion and removal; no card events occur.</summary>
        public void ChangeSmartCardEventHandlerStateForManaged(IntPtr window, int state)
        {
        }
    }
}
