// Stand-ins for two host assemblies that src/ names in its usings and never calls:
// these types only let those usings resolve.
namespace ManagedCommon.Utils.EncryptionAndBreakingChanges
{
    public static class NamespaceAnchor
    {
    }
}

namespace RealmMgmtManaged
{
    public class Realm
    {
    }
}
