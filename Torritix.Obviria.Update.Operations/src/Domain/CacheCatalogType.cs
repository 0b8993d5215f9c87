/*
 * Two cache catalog kinds numbered from 1, so 0 names neither.
 */
namespace Torritix.Obviria.Update.Operations.Domain
{
    public enum CacheCatalogType
    {
        Pdk = 1,
        Isv = 2
    }
}
