// Stand-in for the Bonjour DNS-SD COM library (Apple's dnssd): browsing, resolving and record queries
// start nothing, so no event is ever raised and no service is found.
namespace Bonjour
{
    /// <summary>
    /// DNS-SD operation flags; the code names no value.
    /// </summary>
    public enum DNSSDFlags
    {
    }

    /// <summary>
    /// DNS-SD error codes; the code names no value.
    /// </summary>
    public enum DNSSDError
    {
    }

    /// <summary>
    /// DNS resource record types.
    /// </summary>
    public enum DNSSDRRType
    {
        kDNSServiceType_A = 1
    }

    /// <summary>
    /// DNS resource record classes.
    /// </summary>
    public enum DNSSDRRClass
    {
        kDNSServiceClass_IN = 1
    }

    /// <summary>
    /// The TXT record of a resolved service.
    /// </summary>
    public class TXTRecord
    {
    }

    /// <summary>Handler of DNSSDEventManager.ServiceFound.</summary>
    public delegate void _IDNSSDEvents_ServiceFoundEventHandler(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain);

    /// <summary>Handler of DNSSDEventManager.ServiceLost.</summary>
    public delegate void _IDNSSDEvents_ServiceLostEventHandler(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain);

    /// <summary>Handler of DNSSDEventManager.ServiceResolved.</summary>
    public delegate void _IDNSSDEvents_ServiceResolvedEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullname, string hostname, ushort port, TXTRecord record);

    /// <summary>Handler of DNSSDEventManager.QueryRecordAnswered.</summary>
    public delegate void _IDNSSDEvents_QueryRecordAnsweredEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullname, DNSSDRRType rrtype, DNSSDRRClass rrclass, object rdata, uint ttl);

    /// <summary>Handler of DNSSDEventManager.OperationFailed.</summary>
    public delegate void _IDNSSDEvents_OperationFailedEventHandler(DNSSDService service, DNSSDError error);

    /// <summary>
    /// Receives the results of DNS-SD operations; the stand-in raises none.
    /// </summary>
    public class DNSSDEventManager
    {
        /// <summary>A service was found.</summary>
        public event _IDNSSDEvents_ServiceFoundEventHandler ServiceFound;

        /// <summary>A service went away.</summary>
        public event _IDNSSDEvents_ServiceLostEventHandler ServiceLost;

        /// <summary>A service was resolved to host and port.</summary>
        public event _IDNSSDEvents_ServiceResolvedEventHandler ServiceResolved;

        /// <summary>A record query was answered.</summary>
        public event _IDNSSDEvents_QueryRecordAnsweredEventHandler QueryRecordAnswered;

        /// <summary>An operation failed.</summary>
        public event _IDNSSDEvents_OperationFailedEventHandler OperationFailed;
    }

    /// <summary>
    /// A DNS-SD connection; each operation returns the handle of the started operation.
    /// </summary>
    public class DNSSDService
    {
        /// <summary>
        /// Browses for services of a type; finds none.
        /// </summary>
        public DNSSDService Browse(DNSSDFlags flags, uint ifIndex, string regtype, string domain, DNSSDEventManager eventManager)
        {
            return new DNSSDService();
        }

        /// <summary>
        /// Resolves a found service; never answers.
        /// </summary>
        public DNSSDService Resolve(DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain, DNSSDEventManager eventManager)
        {
            return new DNSSDService();
        }

        /// <summary>
        /// Queries a DNS record; never answers.
        /// </summary>
        public DNSSDService QueryRecord(DNSSDFlags flags, uint ifIndex, string fullname, DNSSDRRType rrtype, DNSSDRRClass rrclass, DNSSDEventManager eventManager)
        {
            return new DNSSDService();
        }

        /// <summary>
        /// Stops the operation; nothing is running.
        /// </summary>
        public void Stop()
        {
        }
    }
}
