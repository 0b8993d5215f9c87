/*
 * Urgency levels starting at 1, so Urgent is 2 and Optional 3.
 */
namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects
{
    public enum ComponentUrgencyType
    {
        Recommended = 1,
        Urgent,
        Optional
    }
}
