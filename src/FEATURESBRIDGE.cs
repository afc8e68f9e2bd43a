/*
 * Imports one native export that takes a filter and returns JSON text.
 */
using System.Runtime.InteropServices;

namespace QBBizObjects.DataAccess
{
    class FEATURESBRIDGE
    {
        [DllImport("FeaturesBridge.DLL")]
        public static extern string GetAccountsAsJson(
            string accountTypes);

    }
}
