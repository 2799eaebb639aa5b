// Stand-in for the DORMETRO namespaces that some scripts import and use nothing from (their library is not available here).
namespace DORMETRO.Common
{
    internal static class NamespaceMarker { }
}

namespace DORMETRO.HighExposedAlarmWithHints
{
    internal static class NamespaceMarker { }
}
