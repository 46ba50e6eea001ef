/*
 * Re-establishes a query service session after a fault. IsAlive drops the current connection and
 * opens a new visitor session at the site, using credentials from the application settings.
 * VisitSite repeats the login up to three more times, after 1, 5 and 10 seconds, as long as the
 * fault is one of the two messages TryAgain treats as passing.
 */
using System;
using System.Configuration;
using System.Threading;
using BMS.Utils;
using BMS.VistaIntegration.Data;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.DdrQueries.Commands
{
    public class Utils
    {
        public static bool IsAlive(QuerySvcSoap _client, VistASite _vistaSite)
        {
            try
            {
                _client.disconnect();
                UserTO user = VisitSite(_client, _vistaSite);
                if (user.fault == null)
                {
                    return true;
                }
                // A fault saying the session is already connected still counts as a live
                // connection.
                if (user.fault.message.Contains("already connected"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, including the configuration error raised by VisitSite, is traced
                // and reported as false instead of being thrown.
                Tracer.TraceMessage(_vistaSite.Name + " - Utils.IsAlive exception");
                Tracer.TraceException(ex);
                return false;
            }
        }

        private static UserTO VisitSite(QuerySvcSoap _client, VistASite _vistaSite)
        {
            try
            {
                // The site number comes from the VistASite; every other value is read from
                // appSettings keys, which return null when a key is absent.
                var userPwd = ConfigurationManager.AppSettings["visitorAppPwd"];
                var number = _vistaSite.Number;
                var userSiteCode = ConfigurationManager.AppSettings["visitorUserSiteCode"];
                var userName = ConfigurationManager.AppSettings["visitorUserName"];
                var userDuz = ConfigurationManager.AppSettings["visitorUserDuz"];
                var userSsn = ConfigurationManager.AppSettings["visitorUserSsn"];
                var userContext = ConfigurationManager.AppSettings["visitorContext"];
                var visitor = _client.visitSite(userPwd, number, userSiteCode, userName, userDuz, userSsn, userContext);
                if (TryAgain(visitor.fault))
                {
                    visitor = TryConnect(_client, userPwd, number, userSiteCode, userName, userDuz, userSsn, userContext, 1);
                }
                if (TryAgain(visitor.fault))
                {
                    visitor = TryConnect(_client, userPwd, number, userSiteCode, userName, userDuz, userSsn, userContext, 5);
                }
                if (TryAgain(visitor.fault))
                {
                    visitor = TryConnect(_client, userPwd, number, userSiteCode, userName, userDuz, userSsn, userContext, 10);
                }
                return visitor;
            }
            catch
            {
                // Any exception here, from the settings or the remote calls, is replaced by a
                // plain Exception with this message; the original is not attached as the inner
                // exception.
                throw new Exception("Default config parameters are incorrect!");
            }
        }

        /// <summary>
        /// Returns true only for the two exact fault messages below; no fault, or any other
        /// message, ends the retries.
        /// </summary>
        private static bool TryAgain(FaultTO fault)
        {
            if (fault == null)
            {
                return false;
            }
            if (fault.message.Equals("The remote procedure XUS INTRO MSG is not registered to the option XUS SIGNON."))
            {
                return true;
            }
            if (fault.message.Equals("Object synchronization method was called from an unsynchronized block of code."))
            {
                return true;
            }
            return false;
        }

        private static UserTO TryConnect(QuerySvcSoap _client, string userPwd, string number, string userSiteCode, string userName, string userDuz,
                                         string userSsn, string userContext, int seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            return _client.visitSite(userPwd, number, userSiteCode, userName, userDuz, userSsn, userContext);
        }
    }
}
