/*
 * Internal plugin grouping with implicit values Local 0 and Global 1.
 */
namespace Torritix.Obviria.Update.Plugin
{
    internal enum PluginGroup
    {
        Local,
        Global
    }
}
