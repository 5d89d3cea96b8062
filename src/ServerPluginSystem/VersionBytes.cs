/*
 * Holds one integer per product code; when XML deserialization has no element for a field, that
 * field keeps its initializer value.
 */
using System;
using System.Xml.Serialization;

namespace ServerPluginSystem
{
    /// <summary>
    /// Original Version byte of Battle.net
    /// </summary>
    [XmlRoot("VersionBytes")]
    public class VersionBytes {
        public int STAR = 0xd3;
        public int D2DV = 0x0c;
        public int D2XP = 0x0c;
        public int WAR3 = 0x18;
        public int W2BN = 0x4f;
    }
}
