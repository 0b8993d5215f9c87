namespace Torritix.Obviria.ServiceShell.Proxy
{
    using System;
    using System.Net;
    using Torritix.Obviria.Update;

    /// <summary>Chooses the proxy server through which an address is reached.</summary>
    public static class ProxySelector
    {
        /// <summary>Gets the proxy that <paramref name="proxyInfo"/> describes, else the system's proxy for <paramref name="uri"/>; null when the address is reached directly.</summary>
        public static IWebProxy GetAutoSelectedWebProxy(Uri uri, ProxyInfo proxyInfo)
        {
            if (proxyInfo?.Address != null)
            {
                return new WebProxy(proxyInfo.Address)
                {
                    Credentials = proxyInfo.UserName == null ? null : new NetworkCredential(proxyInfo.UserName, proxyInfo.Password),
                };
            }

            IWebProxy systemProxy = WebRequest.GetSystemWebProxy();
            return systemProxy.IsBypassed(uri) ? null : systemProxy;
        }
    }
}
