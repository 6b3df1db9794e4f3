/*
 * Wraps calls on one SmartCardClass instance so failures come back as a false result instead of an
 * exception. Each method forwards its arguments to the matching card call, returns true when it
 * completes, and on any exception logs the message and fills its out parameters with zero, empty
 * text or null before returning false. A true result means only that nothing was thrown; the
 * status message from the card layer is passed on unread for the caller to check. Reader checks,
 * certificate and credential lookups and insertion or disconnect monitoring all go through the
 * SmartCard property.
 */
using System;
using System.Linq;
using ElleLix.SmartCardAL;
using ElleLix.AlarmGrid.UI.Shared.Util;


namespace ElleLix.AlarmGrid.Logic.AlarmManager
{
    internal class SmartCardWrapper
    {
        /// <summary>
        /// Created in the constructor and reused by every call through SmartCard.
        /// </summary>
        SmartCardClass m_SmartClass;

        /// <summary>
        /// constructor
        /// </summary>
        public SmartCardWrapper()
        {
            m_SmartClass = new SmartCardClass();
        }

        /// <summary>
        /// get instance of SmartCardClass
        /// </summary>

        public SmartCardClass SmartCard
        {
            // A new instance is made only if the field is null, which nothing in this class sets;
            // otherwise every call reaches the same object.
            get
            {
                if (m_SmartClass != null)
                    return m_SmartClass;
                else
                {
                    m_SmartClass = new SmartCardClass();
                    return m_SmartClass;
                }
            }
        }

        /// <summary>
        /// Count the number of smart card readers
        /// </summary>
        public Boolean CheckConnectedSmartCardReaders(out int nReadersCount, out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                // Reader count and status message are returned as the card layer gives them; this
                // wrapper does not inspect them.
                SmartCard.CheckConnectedSmartCardReaders(out nReadersCount, out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Check for Smart Card Readers Error" + ex.Message);
                // Every out parameter must be assigned before returning, so the catch gives them
                // neutral values: zero readers and an empty message.
                nReadersCount = 0;
                strStatusMessage = string.Empty;
            }
            return bSucess;
        }

        /// <summary>
        /// retrieve all certificates from smart card(s)
        /// </summary>
        public Boolean GetCertificateFromAllReaders(out object[] CertificateArray, out object[] credentialsArray, out int nReadersCount, out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                SmartCard.GetCertificatesFromAllReaders(out CertificateArray, out credentialsArray, out nReadersCount, out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Get Certificates From All Readers Error" + ex.Message);
                nReadersCount = 0;
                strStatusMessage = string.Empty;
                // On failure both arrays come back null, so a caller has to check the result
                // before indexing them.
                CertificateArray = null;
                credentialsArray = null;
            }
            return bSucess;
        }

        /// <summary>
        /// initialize smart card status and card plugged in status
        /// </summary>
        public Boolean InitSmartCardReader(out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                SmartCard.InitSmartCardReader(out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                // Initialization and disconnect failures are logged at info level, while the other
                // wrappers log errors.
                MessageUtil.LogInfoMessage("Initialization of Smart Card Reader Error" + ex.Message);
                strStatusMessage = string.Empty;
            }
            return bSucess;
        }

        /// <summary>
        /// check whether smart card is connected or not
        /// </summary>
        public Boolean MonitorSmartCardDisconnect(string strUserCertificate, uint nTimeOut, out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                SmartCard.MonitorSmartCardDisconnect(strUserCertificate, nTimeOut, out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogInfoMessage("Initialization of Smart Card Reader Error" + ex.Message);
                strUserCertificate = string.Empty;
                nTimeOut = 0;
                strStatusMessage = string.Empty;
            }
            return bSucess;
        }

        /// <summary>
        /// monitor smart card insertion
        /// </summary>
        public Boolean MonitorSmartCardsForInsertion(uint nTimeOut, out string strCertificate, out string strCredentials, out int nCertificatesCount, out string strStatusMessage)
        {
            try
            {
                // Returns from inside the catch instead of through a success flag, with the same
                // outcome as the other wrappers: true only if the call did not throw.
                SmartCard.MonitorSmartCardsForInsertion(nTimeOut, out strCertificate, out strCredentials, out nCertificatesCount, out strStatusMessage);
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Monitor for Smart Cards For Insertion Error" + ex.Message);
                strCertificate = string.Empty;
                nTimeOut = 0;
                strStatusMessage = string.Empty;
                strCredentials = string.Empty;
                nCertificatesCount = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// stop monitor certificates
        /// </summary>
        public Boolean StopMonitorSmartCardsForInsertion(int bStop)
        {
            try
            {
                SmartCard.StopMonitorSmartCardsForInsertion(bStop);
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Stop Monitor for Smart Cards For Insertion Error" + ex.Message);
                bStop = 0;
                return false;
            }
            return true;
        }

        public Boolean ChangeSmartCardEventHandelState(IntPtr hWnd,int state)
        {
            bool bSucess = false;
            try
            {
                // The result is true only when the card layer's call does not throw; the handle
                // and state are passed through unchanged.
                SmartCard.ChangeSmartCardEventHandlerStateForManaged(hWnd, state);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Change Smart Card Event Handel State Error" + ex.Message);
                hWnd = new IntPtr(0);
                return false;
            }
            return bSucess;
        }

        /// <summary>
        /// get certificate for smart card
        /// </summary>
        public Boolean GetAllCertificates(out object[] CertificateArray, out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                SmartCard.GetAllCertificates(out CertificateArray, out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Get All Certificates Error" + ex.Message);
                strStatusMessage = string.Empty;
                // On failure CertificateArray is null rather than an empty array.
                CertificateArray = null;
                bSucess = false;
            }
            return bSucess;
        }

        /// <summary>
        /// get credential for smart card
        /// </summary>
        public Boolean GetCredentialOfUserCertificate(string Certificate, out string Credential, out string strStatusMessage)
        {
            bool bSucess = false;
            try
            {
                SmartCard.GetCredentialOfUserCertificate(Certificate, out Credential, out strStatusMessage);
                bSucess = true;
            }
            catch (System.Exception ex)
            {
                MessageUtil.LogErrorMessage("Get Credential of USer Certificate Error" + ex.Message);
                strStatusMessage = string.Empty;
                // A failed lookup leaves Credential empty, so only the returned flag separates
                // failure from an empty credential returned on success.
                Credential = string.Empty;
                Certificate = string.Empty;
                bSucess = false;
            }
            return bSucess;
        }
    }
}
